// Stand-in for Unity's UnityEngine.JsonUtility: Unity's rules (serialized fields only, never properties;
// null or empty JSON gives null), handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static JsonSerializerSettings _settings = new JsonSerializerSettings { ContractResolver = new UnityContractResolver() };

        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, _settings);
        }

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, _settings);
        }

        private class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                // Fields holding a UnityEngine.Object are left out here; Unity writes them as
                // instance IDs.
                return Serialization.Fields(objectType).Where(field => !typeof(Object).IsAssignableFrom(field.FieldType)).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                contract.DefaultCreator = () => Serialization.Create(objectType);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }
        }
    }
}
