// Stand-in for the Unity engine: Resources.Load over files beside the build, text assets and prefab files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_Bytes); }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> s_Cache = new Dictionary<string, List<Object>>();
        private static Dictionary<string, Type> s_Types;

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Load(path, typeof(GameObject)) as GameObject;
                return go != null ? go.GetComponent(type) : null;
            }
            List<Object> cached;
            if (!s_Cache.TryGetValue(path, out cached))
            {
                s_Cache[path] = cached = new List<Object>();
            }
            Object asset = cached.Find(delegate(Object o) { return type.IsInstanceOfType(o) && !o.m_Destroyed; });
            if (asset == null && (asset = LoadFile(path, type)) != null)
            {
                if (!(asset is GameObject))
                {
                    asset.name = Path.GetFileName(path);
                }
                cached.Add(asset);
            }
            return asset;
        }

        private static string Existing(string path, string extension)
        {
            string file = Path.Combine(Root, path + extension);
            return File.Exists(file) ? file : null;
        }

        private static Object LoadFile(string path, Type type)
        {
            string file;
            if (type.IsAssignableFrom(typeof(GameObject)) && (file = Existing(path, ".prefab.json")) != null)
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    return BuildPrefab(doc.RootElement, Path.GetFileName(path));
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in new string[] { ".json", ".txt", ".bytes" })
                {
                    if ((file = Existing(path, ext)) != null)
                    {
                        return new TextAsset(File.ReadAllBytes(file));
                    }
                }
            }
            if (type.IsAssignableFrom(typeof(Material)) && Existing(path, ".mat.json") != null)
            {
                // The material file only has to exist: its contents are never read and a blank
                // Material is returned, whereas Unity loads the saved material properties.
                return new Material();
            }
            // Sprites, audio clips and textures are created empty without looking for any file, so
            // Load never gives null for these types, unlike Unity, which gives null when nothing
            // exists at the path; a request for Texture yields a Texture2D.
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture2D) || type == typeof(Texture))
            {
                return (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type);
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // Unloading only drops the object from the cache, so the next Load reads the file
            // again and returns a new object; Unity instead frees the asset's data and refuses
            // GameObjects and components with an error.
            foreach (List<Object> list in s_Cache.Values)
            {
                list.Remove(assetToUnload);
            }
        }

        internal static void Clear()
        {
            s_Cache.Clear();
        }

        internal static Type FindType(string name)
        {
            if (s_Types == null)
            {
                s_Types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t == null || !typeof(Component).IsAssignableFrom(t))
                        {
                            continue;
                        }
                        s_Types[t.FullName] = t;
                        Type old;
                        if (!s_Types.TryGetValue(t.Name, out old) || Fields.IsEngine(old))
                        {
                            s_Types[t.Name] = t;
                        }
                    }
                }
            }
            Type found;
            return s_Types.TryGetValue(name, out found) ? found : null;
        }

        private static GameObject BuildPrefab(JsonElement root, string fileName)
        {
            List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
            GameObject go = BuildNode(root, null, pending, fileName);
            foreach (KeyValuePair<Component, JsonElement> p in pending)
            {
                foreach (JsonProperty field in p.Value.EnumerateObject())
                {
                    FieldInfo f = Fields.Find(p.Key.GetType(), field.Name);
                    if (f == null)
                    {
                        Debug.LogWarning("Prefab " + go.name + ": " + p.Key.GetType().Name + " has no serialized field " + field.Name);
                        continue;
                    }
                    f.SetValue(p.Key, Convert(field.Value, f.FieldType, go.transform));
                }
            }
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
            {
                Placeholders.Fill(c);
            }
            return go;
        }

        private static GameObject BuildNode(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> pending, string defaultName)
        {
            JsonElement e;
            GameObject go = new GameObject(node.TryGetProperty("name", out e) ? e.GetString() : defaultName, true);
            go.placeholderBacked = true;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (node.TryGetProperty("position", out e))
            {
                go.transform.localPosition = (Vector3)Convert(e, typeof(Vector3), null);
            }
            if (node.TryGetProperty("active", out e))
            {
                go.m_Active = e.GetBoolean();
            }
            if (node.TryGetProperty("components", out e))
            {
                foreach (JsonElement comp in e.EnumerateArray())
                {
                    string typeName = comp.GetProperty("type").GetString();
                    Type type = FindType(typeName);
                    if (type == null)
                    {
                        Debug.LogError("Prefab " + go.name + ": unknown component type " + typeName);
                        continue;
                    }
                    Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponentInternal(type);
                    JsonElement fields;
                    if (comp.TryGetProperty("fields", out fields))
                    {
                        pending.Add(new KeyValuePair<Component, JsonElement>(c, fields));
                    }
                }
            }
            if (node.TryGetProperty("children", out e))
            {
                foreach (JsonElement child in e.EnumerateArray())
                {
                    BuildNode(child, go.transform, pending, "GameObject");
                }
            }
            return go;
        }

        private static object Convert(JsonElement v, Type type, Transform root)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            }
            if (type == typeof(bool))
            {
                return v.GetBoolean();
            }
            if (type.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            }
            if (type.IsPrimitive)
            {
                return System.Convert.ChangeType(v.GetDouble(), type);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                float[] n = new float[4] { 0f, 0f, 0f, 1f };
                int i = 0;
                foreach (JsonElement x in v.EnumerateArray())
                {
                    n[i++] = x.GetSingle();
                }
                if (type == typeof(Vector2))
                {
                    return new Vector2(n[0], n[1]);
                }
                return type == typeof(Vector3) ? (object)new Vector3(n[0], n[1], n[2]) : new Color(n[0], n[1], n[2], n[3]);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Transform t = root.Find(v.GetString());
                if (t == null || type == typeof(GameObject))
                {
                    return t == null ? null : t.gameObject;
                }
                return typeof(Transform).IsAssignableFrom(type) ? t : t.GetComponent(type);
            }
            Type element = type.IsArray ? type.GetElementType() : (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null);
            if (element != null && v.ValueKind == JsonValueKind.Array)
            {
                List<object> items = new List<object>();
                foreach (JsonElement x in v.EnumerateArray())
                {
                    items.Add(Convert(x, element, root));
                }
                IList list = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                return list;
            }
            throw new ArgumentException("Prefab field of type " + type.Name + " cannot be read from " + v.GetRawText());
        }
    }
}
