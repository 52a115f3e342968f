// Stand-in for the Unity engine's JsonUtility, following the engine's rules: public fields and [SerializeField]
// private fields of [Serializable] types, lists and arrays, no properties, no dictionaries, enums as numbers,
// [NonSerialized] skipped. The reading and writing is handed on to Newtonsoft.Json with a contract that follows
// these rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (obj is Object o && !(o is MonoBehaviour || o is ScriptableObject))
                throw new ArgumentException("JsonUtility.ToJson does not support engine types.");
            var type = obj.GetType();
            if (type.IsPrimitive || type.IsEnum || obj is string || type.IsArray || obj is System.Collections.IList)
                return "{}";
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw))
            {
                if (prettyPrint)
                {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 4;
                }
                UnityJson.Serializer(false).Serialize(writer, obj);
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = Cloner.CreateSerializable(type);
            UnityJson.Populate(json, obj, false);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
                throw new ArgumentNullException(nameof(objectToOverwrite));
            if (objectToOverwrite is Object o && !(o is MonoBehaviour || o is ScriptableObject))
                throw new ArgumentException("Engine object must be MonoBehaviour or ScriptableObject.");
            if (string.IsNullOrWhiteSpace(json)) return;
            UnityJson.Populate(json, objectToOverwrite, false);
        }
    }

    // The JSON contract shared by JsonUtility and the Resources loader. In asset form (assets == true) a field
    // that references an engine object holds that asset's Resources path.
    internal static class UnityJson
    {
        static readonly JsonSerializer s_Plain = Create(false);
        static readonly JsonSerializer s_Assets = Create(true);

        internal static JsonSerializer Serializer(bool assets) => assets ? s_Assets : s_Plain;

        static JsonSerializer Create(bool assets)
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new UnityContractResolver(assets),
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                TypeNameHandling = TypeNameHandling.None,
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                // the loop check compares by reference, as the engine does, not through a type's own Equals
                EqualityComparer = ReferenceEqualityComparer.Instance,
                Culture = System.Globalization.CultureInfo.InvariantCulture,
                FloatFormatHandling = FloatFormatHandling.Symbol,
                Error = (sender, e) =>
                {
                    // a value of the wrong kind is skipped, as the engine does; broken JSON is an error
                    if (!(e.ErrorContext.Error is JsonReaderException)) e.ErrorContext.Handled = true;
                },
            };
            if (assets) settings.Converters.Add(new AssetPathConverter());
            return JsonSerializer.Create(settings);
        }

        internal static void Populate(string json, object target, bool assets)
        {
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    Serializer(assets).Populate(reader, target);
                }
            }
            catch (JsonReaderException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    internal sealed class UnityContractResolver : DefaultContractResolver
    {
        readonly bool m_Assets;

        internal UnityContractResolver(bool assets)
        {
            m_Assets = assets;
            SerializeCompilerGeneratedMembers = true;
            IgnoreSerializableAttribute = true;
            IgnoreSerializableInterface = true;
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            if (objectType.IsPrimitive || objectType.IsEnum || objectType == typeof(string) || objectType.IsArray
                || (objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(List<>))
                || Nullable.GetUnderlyingType(objectType) != null || objectType == typeof(decimal))
                return base.CreateContract(objectType);
            var contract = CreateObjectContract(objectType);
            contract.DefaultCreator = () => Cloner.CreateSerializable(objectType);
            contract.DefaultCreatorNonPublic = false;
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
            {
                contract.OnSerializingCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                contract.OnDeserializedCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
            }
            return contract;
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var chain = new List<Type>();
            for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                chain.Insert(0, t);
            var members = new List<MemberInfo>();
            var names = new HashSet<string>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerializedField(f) || !Cloner.IsSerializableFieldType(f.FieldType)) continue;
                    // In plain form this stub leaves out any field that refers to an engine object
                    // (or an array or list of them), whereas the engine's JsonUtility writes such
                    // a reference as an instance ID.
                    if (!m_Assets && ReferencesEngineObject(f.FieldType)) continue;
                    if (names.Add(f.Name)) members.Add(f);
                }
            return members;
        }

        static bool ReferencesEngineObject(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return typeof(Object).IsAssignableFrom(t);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var p = base.CreateProperty(member, memberSerialization);
            p.Readable = true;
            p.Writable = true;
            p.PropertyName = member.Name;
            var type = ((FieldInfo)member).FieldType;
            if (type == typeof(string) || type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                p.ValueProvider = new NeverNullValueProvider(p.ValueProvider, type);
            return p;
        }

        // The engine writes an empty string or list where the field holds null.
        sealed class NeverNullValueProvider : IValueProvider
        {
            readonly IValueProvider m_Inner;
            readonly Type m_Type;

            internal NeverNullValueProvider(IValueProvider inner, Type type)
            {
                m_Inner = inner;
                m_Type = type;
            }

            public object GetValue(object target)
            {
                var v = m_Inner.GetValue(target);
                if (v != null) return v;
                if (m_Type == typeof(string)) return "";
                if (m_Type.IsArray) return Array.CreateInstance(m_Type.GetElementType(), 0);
                return Activator.CreateInstance(m_Type);
            }

            public void SetValue(object target, object value) => m_Inner.SetValue(target, value);
        }
    }

    // Asset form: an engine object is written as its Resources path and read back with Resources.Load.
    internal sealed class AssetPathConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) =>
            typeof(Object).IsAssignableFrom(objectType);

        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            if (reader.TokenType != JsonToken.String)
            {
                reader.Skip();
                return null;
            }
            var path = (string)reader.Value;
            return string.IsNullOrEmpty(path) ? null : Resources.Load(path, objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
