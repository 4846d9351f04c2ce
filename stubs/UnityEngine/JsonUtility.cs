// Stand-in for Unity's JsonUtility: Unity's field rules on top of System.Text.Json; safe from any thread.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine;

public static class JsonUtility
{
    internal static readonly JsonSerializerOptions options = Make();

    static JsonSerializerOptions Make()
    {
        var o = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { KeepUnityFields } },
        };
        o.MakeReadOnly();
        return o;
    }

    // Objects keep exactly the fields Unity serializes (no properties, no engine object references).
    static void KeepUnityFields(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object)
            return;
        info.Properties.Clear();
        foreach (var f in Serialization.Fields(info.Type))
        {
            if (typeof(Object).IsAssignableFrom(f.FieldType))
                continue;
            JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
            Type t = f.FieldType;
            // Like Unity, a null string, array or list is written empty.
            object empty = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : null;
            bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            p.Get = o => f.GetValue(o) ?? (list ? Activator.CreateInstance(t) : empty);
            p.Set = f.SetValue;
            info.Properties.Add(p);
        }
        if (!info.Type.IsValueType && info.Type.GetConstructor(Type.EmptyTypes) == null)
            info.CreateObject = () => Serialization.Create(info.Type);
    }

    // No caller asks for pretty print: the text is always compact.
    public static string ToJson(object obj, bool prettyPrint) =>
        obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);

    public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
    public static object FromJson(string json, Type type) =>
        string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, options);

    // Sets only the fields the text names.
    public static void FromJsonOverwrite(string json, object objectToOverwrite)
    {
        using JsonDocument doc = JsonDocument.Parse(json);
        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
        {
            var f = Array.Find(Serialization.Fields(objectToOverwrite.GetType()), x => x.Name == p.Name);
            if (f != null && !typeof(Object).IsAssignableFrom(f.FieldType))
                f.SetValue(objectToOverwrite, p.Value.Deserialize(f.FieldType, options));
        }
    }
}
