// Stand-in for Unity's UnityEngine.JsonUtility and ISerializationCallbackReceiver (Unity is not on these machines), through
// Newtonsoft.Json with Unity's rules: only serialized fields (public or [SerializeField], of serializable types; no properties,
// no dictionaries), ISerializationCallbackReceiver called before writing and after reading, FromJsonOverwrite replacing lists
// rather than adding to them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        public static string ToJson(object obj) { return ToJson(obj, false); }

        /// <summary>
        /// Unity throws ArgumentException when obj is a UnityEngine.Object other than a
        /// MonoBehaviour or ScriptableObject, but this stub has no such check.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var text = new StringWriter();
            using (var writer = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                Json.Serialize(writer, obj);
            return text.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        /// <summary>
        /// Unity throws ArgumentException for an abstract type or a UnityEngine.Object subclass and
        /// ArgumentNullException for a null type, but this stub makes no such check.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (var reader = new JsonTextReader(new StringReader(json)))
                return Json.Deserialize(reader, type);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            using (var reader = new JsonTextReader(new StringReader(json)))
                Json.Populate(reader, objectToOverwrite);
        }

        class UnityFields : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                if (objectType.IsPrimitive || objectType.IsEnum || objectType == typeof(string) || objectType.IsArray || Serializer.IsList(objectType))
                    return base.CreateContract(objectType);
                var contract = CreateObjectContract(objectType);
                contract.DefaultCreator = () => Serializer.New(objectType);
                contract.OverrideCreator = null;
                contract.CreatorParameters.Clear();
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(Serializer.Fields(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}
