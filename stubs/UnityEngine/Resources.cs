// Stand-in for Unity's Resources: loads assets from Application.dataPath + "/Resources/" (text files and prefab files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine;

public class TextAsset : Object
{
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
    public override string ToString() => text;
}

public static class Resources
{
    static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

    // The same path gives the same object; a path that holds nothing gives null.
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

    public static Object Load(string path, Type type)
    {
        string file = Path.Combine(Application.dataPath, "Resources", path);
        Object asset = null;
        if (type != typeof(TextAsset) && File.Exists(file + ".prefab"))
            asset = Cached(file + ".prefab", f => LoadPrefab(f));
        else if ((type == typeof(TextAsset) || type == typeof(Object)) && File.Exists(file + ".txt"))
            asset = Cached(file + ".txt", f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) });
        if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            return go.GetComponent(type);
        return type.IsInstanceOfType(asset) ? asset : null;
    }

    static Object Cached(string file, Func<string, Object> load)
    {
        if (!cache.TryGetValue(file, out Object o) || o == null)
            cache[file] = o = load(file);
        return o;
    }

    // Unity's built-in resources are blank placeholders here.
    public static Object GetBuiltinResource(Type type, string path)
    {
        string key = "builtin:" + type.Name + ":" + path;
        return Cached(key, _ => { var o = (Object)Activator.CreateInstance(type, true); o.name = path; return o; });
    }

    static GameObject LoadPrefab(string file)
    {
        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
        Engine.loadingAssets++;
        try { return Build(doc.RootElement, null); }
        finally { Engine.loadingAssets--; }
    }

    // { name, layer, active, position, eulerAngles, scale, components: [{ type, fields }], children: [...] }
    static GameObject Build(JsonElement e, Transform parent)
    {
        var components = new List<(Type, JsonElement)>();
        bool rect = false;
        foreach (JsonElement c in e.GetProperty("components").EnumerateArray())
        {
            Type t = FindType(c.GetProperty("type").GetString());
            components.Add((t, c));
            rect |= t == typeof(RectTransform);
        }
        var go = new GameObject(e.GetProperty("name").GetString(), rect);
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (e.TryGetProperty("layer", out JsonElement v))
            go.layer = v.GetInt32();
        if (e.TryGetProperty("active", out v))
            go.m_Active = v.GetBoolean();
        Transform tr = go.transform;
        if (e.TryGetProperty("position", out v))
            tr.localPosition = v.Deserialize<Vector3>(JsonUtility.options);
        if (e.TryGetProperty("eulerAngles", out v))
            tr.localEulerAngles = v.Deserialize<Vector3>(JsonUtility.options);
        if (e.TryGetProperty("scale", out v))
            tr.localScale = v.Deserialize<Vector3>(JsonUtility.options);
        var added = new List<Component>();
        foreach ((Type t, JsonElement _) in components)
        {
            // A component that an earlier one required is already there.
            Component c = t == typeof(Transform) || t == typeof(RectTransform) ? tr : go.m_Components.Find(x => x.GetType() == t && !added.Contains(x));
            added.Add(c ?? go.AddComponent(t));
        }
        for (int i = 0; i < added.Count; i++)
            if (components[i].Item2.TryGetProperty("fields", out JsonElement fields))
                foreach (JsonProperty f in fields.EnumerateObject())
                    SetField(added[i], f.Name, f.Value);
        if (e.TryGetProperty("children", out v))
            foreach (JsonElement child in v.EnumerateArray())
                Build(child, tr);
        return go;
    }

    // A component-typed field takes the object's own component; an empty engine asset ({}) is a new blank one.
    static void SetField(Component c, string name, JsonElement value)
    {
        Type type = c.GetType();
        FieldInfo f = Array.Find(Serialization.Fields(type), x => x.Name == name);
        PropertyInfo p = f == null && type.Assembly == typeof(Object).Assembly ? type.GetProperty(name) : null;
        Type valueType = f?.FieldType ?? p?.PropertyType;
        if (valueType == null || p != null && !p.CanWrite)
        {
            Debug.LogWarning("Prefab field " + type.Name + "." + name + " not found.");
            return;
        }
        object v;
        if (typeof(Component).IsAssignableFrom(valueType))
            v = c.GetComponent(valueType);
        else if (typeof(Object).IsAssignableFrom(valueType))
            v = value.ValueKind == JsonValueKind.Object ? Activator.CreateInstance(valueType, true) : null;
        else
            v = value.Deserialize(valueType, JsonUtility.options);
        if (f != null)
            f.SetValue(c, v);
        else
            p.SetValue(c, v);
    }

    static Type FindType(string name)
    {
        if (types.TryGetValue(name, out Type t))
            return t;
        for (int pass = 0; pass < 2; pass++)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { all = ex.Types; }
                t = Array.Find(all, x => x != null && typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
                if (t != null)
                    return types[name] = t;
            }
            // The game's assembly may not be loaded yet: it sits beside the program.
            foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                try { Assembly.LoadFrom(dll); }
                catch (Exception) { }
        }
        // A prefab that names a component type that no loaded assembly has makes Load throw in
        // this stub, whereas Unity still loads such a prefab with a missing script and only logs a
        // warning.
        throw new InvalidOperationException("Prefab component type '" + name + "' not found.");
    }
}
