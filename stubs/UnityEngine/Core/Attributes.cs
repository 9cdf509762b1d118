// Stand-in for the Unity engine: serialization attributes and callbacks, and JsonUtility.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_Options = MakeOptions();

        private static JsonSerializerOptions MakeOptions()
        {
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(delegate(JsonTypeInfo info)
            {
                if (info.Kind != JsonTypeInfoKind.Object)
                {
                    return;
                }
                for (int i = info.Properties.Count - 1; i >= 0; i--)
                {
                    if (!(info.Properties[i].AttributeProvider is FieldInfo))
                    {
                        info.Properties.RemoveAt(i);
                    }
                }
            });
            JsonSerializerOptions options = new JsonSerializerOptions();
            // Only public fields get written: private [SerializeField] fields are left out and
            // public [NonSerialized] ones are written, both unlike Unity's JsonUtility.
            options.IncludeFields = true;
            options.TypeInfoResolver = resolver;
            return options;
        }

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
        }
    }
}
