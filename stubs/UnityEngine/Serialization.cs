// Stand-in for Unity's serializer rules (internal): which fields are serialized, and copying them for Instantiate.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

internal static class Serialization
{
    static readonly ConcurrentDictionary<Type, FieldInfo[]> fields = new ConcurrentDictionary<Type, FieldInfo[]>();

    // Serialized fields, base classes first. The stand-in's own types keep all their state.
    internal static FieldInfo[] Fields(Type type) => fields.GetOrAdd(type, t =>
    {
        var list = new List<FieldInfo>();
        for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
            list.InsertRange(0, Array.FindAll(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), IsSerialized));
        return list.ToArray();
    });

    static bool IsSerialized(FieldInfo f)
    {
        if (f.IsDefined(typeof(NonSerializedAttribute), false))
            return false;
        if (f.DeclaringType.Assembly == typeof(Object).Assembly)
            return true;
        // SerializeReference is not checked, so a field marked only with it, or of an interface
        // type, is left out, whereas Unity serializes it.
        return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, false);
    }

    internal static bool IsSerializable(Type t, bool element)
    {
        if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
            return true;
        if (!element && t.IsArray && t.GetArrayRank() == 1)
            return IsSerializable(t.GetElementType(), true);
        if (!element && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            return IsSerializable(t.GetGenericArguments()[0], true);
        return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsArray
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
    }

    internal static object Create(Type t) =>
        t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

    internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
    {
        foreach (FieldInfo f in Fields(from.GetType()))
            if (!f.IsInitOnly)
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
    }

    // Engine objects inside the copied hierarchy map to their copies; lists and serializable classes are copied.
    static object Copy(object v, Dictionary<Object, Object> map, int depth)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return map.TryGetValue(o, out Object m) ? m : o;
            case string _: return v;
            // A listener on an engine object is a persistent call: it follows the copy. Others are runtime ones.
            case Delegate d:
                return d.Target is Object o2 ? (map.TryGetValue(o2, out Object m2) ? Delegate.CreateDelegate(d.GetType(), m2, d.Method) : d) : null;
            case Array a:
                var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    arr.SetValue(Copy(a.GetValue(i), map, depth), i);
                return arr;
        }
        Type t = v.GetType();
        if (t.IsValueType || depth > 7)
            return v;
        if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var copy = (IList)Activator.CreateInstance(t);
            foreach (object e in list)
            {
                object c = Copy(e, map, depth);
                if (c != null || e == null)
                    copy.Add(c);
            }
            return copy;
        }
        if (!IsSerializable(t, true))
            return v;
        object n = Create(t);
        CopyFields(v, n, map, depth + 1);
        return n;
    }
}
