// Stand-in for the Unity engine: serialized fields, Instantiate's deep copy and placeholder objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Fields
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, List<FieldInfo>> s_Cache = new Dictionary<Type, List<FieldInfo>>();

        internal static bool IsEngine(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        private static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || typeof(Transform).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral;
        }

        internal static List<FieldInfo> Serialized(Type type)
        {
            List<FieldInfo> list;
            if (s_Cache.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCore(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsLiteral)
                    {
                        continue;
                    }
                    if (IsEngine(t) ? !f.IsInitOnly : IsSerialized(f))
                    {
                        list.Add(f);
                    }
                }
            }
            s_Cache[type] = list;
            return list;
        }

        internal static FieldInfo Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Declared);
                if (f != null && IsSerialized(f))
                {
                    return f;
                }
            }
            return null;
        }
    }

    internal static class Cloner
    {
        private static readonly object Skip = new object();

        internal static Dictionary<Object, Object> Clone(GameObject source, Transform parent, bool worldPositionStays)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = Build(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
            {
                Component from = kv.Key as Component;
                if (from != null && !(from is Transform))
                {
                    ISerializationCallbackReceiver receiver = from as ISerializationCallbackReceiver;
                    if (receiver != null)
                    {
                        receiver.OnBeforeSerialize();
                    }
                    CopyFields(from, kv.Value, map, 0);
                }
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
                if (worldPositionStays)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
            }
            foreach (Object o in map.Values)
            {
                if (o is GameObject)
                {
                    ((GameObject)o).m_Template = false;
                }
            }
            if (parent == null)
            {
                if (source.transform.m_Parent != null)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
                Engine.roots.Add(root);
                Engine.ActiveChanged(root, false);
            }
            return map;
        }

        private static GameObject Build(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.m_Active = source.m_Active;
            go.layer = source.layer;
            go.tag = source.tag;
            go.placeholderBacked = source.placeholderBacked;
            go.m_PlaceholderDepth = source.m_PlaceholderDepth;
            go.m_Blank = source.m_Blank;
            go.transform.CopyFrom(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    Component copy = go.AddComponentInternal(c.GetType());
                    if (c is Behaviour)
                    {
                        ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
                    }
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = Build(child.gameObject, map);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields.Serialized(from.GetType()))
            {
                object v = CopyValue(f.GetValue(from), map, depth);
                if (v != Skip)
                {
                    f.SetValue(to, v);
                }
            }
            ISerializationCallbackReceiver receiver = to as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null; Unity's serializer keeps no null for a field of a serializable
            // class type and gives the clone a fresh instance.
            if (value == null)
            {
                return null;
            }
            Type t = value.GetType();
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            // Past depth 8 the value is skipped and the copy's field keeps its own default, where
            // Unity's serializer allows nesting up to 10 levels.
            if (value is Delegate || depth > 8)
            {
                return Skip;
            }
            // Any struct, [Serializable] or not, is copied whole with its private fields, while
            // Unity copies a custom struct only when it is [Serializable] and then only its
            // serialized fields.
            if (t.IsValueType)
            {
                return value;
            }
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e = CopyValue(src.GetValue(i), map, depth + 1);
                    dst.SetValue(e == Skip ? null : e, i);
                }
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in src)
                {
                    object e = CopyValue(item, map, depth + 1);
                    if (e != Skip)
                    {
                        dst.Add(e);
                    }
                }
                return dst;
            }
            bool serializable = t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
            if ((serializable || Fields.IsEngine(t)) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                // The copy takes the value's runtime type, so a subclass stays a subclass, whereas
                // Unity's plain field serialization rebuilds it as the field's declared type.
                object copy = Activator.CreateInstance(t, true);
                ISerializationCallbackReceiver receiver = value as ISerializationCallbackReceiver;
                if (receiver != null)
                {
                    receiver.OnBeforeSerialize();
                }
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }

    internal static class Placeholders
    {
        private const int MaxDepth = 3;

        internal static void Fill(Component c)
        {
            GameObject owner = c.gameObject;
            if (owner.m_PlaceholderDepth >= MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in Fields.Serialized(c.GetType()))
            {
                Type ft = f.FieldType;
                if (!Fields.IsSerialized(f) || f.GetValue(c) != null || ft.IsAbstract
                    || !(ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))))
                {
                    continue;
                }
                // Each null serialized GameObject or concrete component field gets a new blank
                // child object, up to three placeholder levels deep; Unity leaves an unassigned
                // reference null.
                GameObject blank = new GameObject(f.Name, true);
                blank.m_PlaceholderDepth = owner.m_PlaceholderDepth + 1;
                blank.m_Blank = true;
                blank.transform.SetParent(owner.transform, false);
                blank.m_Template = false;
                object value;
                if (ft == typeof(GameObject))
                {
                    value = blank;
                }
                else if (typeof(Transform).IsAssignableFrom(ft))
                {
                    value = blank.transform;
                }
                else
                {
                    value = blank.AddComponent(ft);
                }
                f.SetValue(c, value);
            }
        }
    }
}
