// Replacement for the JsonFx JSON library: JsonReader/JsonWriter handing on to Newtonsoft.Json, with public fields, read/write properties and type converters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using NJ = Newtonsoft.Json;

namespace JsonFx.Json
{
    /// <summary>
    /// Reading and writing go through Newtonsoft.Json, with settings rebuilt on each call from the
    /// converters added so far. A converter's ReadJson receives the JSON as nested
    /// Dictionary&lt;string, object&gt;, List&lt;object&gt; and primitive values. Newtonsoft then
    /// serializes whatever its WriteJson returns in place of the original value.
    /// </summary>
    public abstract class JsonConverter
    {
        public abstract bool CanConvert(Type t);
        public abstract object WriteJson(Type type, object value);
        public abstract object ReadJson(Type type, object value);
    }

    public class JsonReaderSettings
    {
        internal readonly List<JsonConverter> converters = new List<JsonConverter>();

        public void AddTypeConverter(JsonConverter converter)
        {
            converters.Add(converter);
        }
    }

    /// <summary>
    /// The settings here hold only type converters. JsonFx's JsonWriterSettings also has options
    /// such as PrettyPrint, which this stub lacks, so output always comes out compact.
    /// </summary>
    public class JsonWriterSettings
    {
        internal readonly List<JsonConverter> converters = new List<JsonConverter>();

        public void AddTypeConverter(JsonConverter converter)
        {
            converters.Add(converter);
        }
    }

    public class JsonReader
    {
        private readonly string _input;
        private readonly JsonReaderSettings _settings;

        public JsonReader(string input, JsonReaderSettings settings)
        {
            _input = input;
            _settings = settings;
        }

        public static T Deserialize<T>(string value)
        {
            return new JsonReader(value, new JsonReaderSettings()).Deserialize<T>();
        }

        public T Deserialize<T>()
        {
            return NJ.JsonConvert.DeserializeObject<T>(_input, NewtonsoftBridge.Settings(_settings.converters));
        }
    }

    public class JsonWriter
    {
        private readonly StringBuilder _output;
        private readonly JsonWriterSettings _settings;

        public JsonWriter(StringBuilder output, JsonWriterSettings settings)
        {
            _output = output;
            _settings = settings;
        }

        public void Write(object value)
        {
            _output.Append(NJ.JsonConvert.SerializeObject(value, NewtonsoftBridge.Settings(_settings.converters)));
        }
    }

    internal static class NewtonsoftBridge
    {
        internal static NJ.JsonSerializerSettings Settings(List<JsonConverter> converters)
        {
            NJ.JsonSerializerSettings settings = new NJ.JsonSerializerSettings
            {
                ContractResolver = PublicMembersResolver.instance,
                // Strings stay strings, so converters receive them as written.
                DateParseHandling = NJ.DateParseHandling.None,
                ObjectCreationHandling = NJ.ObjectCreationHandling.Replace,
                Culture = CultureInfo.InvariantCulture
            };
            foreach (JsonConverter converter in converters)
            {
                settings.Converters.Add(new ConverterAdapter(converter));
            }
            // Enums are written by name, read by name or number.
            settings.Converters.Add(new StringEnumConverter());
            return settings;
        }

        internal static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dict[property.Name] = Plain(property.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(Plain(item));
                    }
                    return list;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }

    // JsonFx's member rule: public instance fields and public properties with both get and set.
    internal class PublicMembersResolver : DefaultContractResolver
    {
        internal static readonly PublicMembersResolver instance = new PublicMembersResolver();

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            members.AddRange(objectType.GetFields(BindingFlags.Instance | BindingFlags.Public));
            foreach (PropertyInfo property in objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.GetGetMethod() != null && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
                {
                    members.Add(property);
                }
            }
            return members;
        }
    }

    internal class ConverterAdapter : NJ.JsonConverter
    {
        private readonly JsonConverter _converter;

        internal ConverterAdapter(JsonConverter converter)
        {
            _converter = converter;
        }

        public override bool CanConvert(Type objectType)
        {
            return _converter.CanConvert(objectType);
        }

        public override void WriteJson(NJ.JsonWriter writer, object value, NJ.JsonSerializer serializer)
        {
            serializer.Serialize(writer, _converter.WriteJson(value.GetType(), value));
        }

        public override object ReadJson(NJ.JsonReader reader, Type objectType, object existingValue, NJ.JsonSerializer serializer)
        {
            return _converter.ReadJson(objectType, NewtonsoftBridge.Plain(JToken.ReadFrom(reader)));
        }
    }
}
