// Stand-in for Firebase's DataSnapshot: a copy of one node of the JSON tree.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class DataSnapshot
    {
        private JToken _token;

        internal DataSnapshot(string key, JToken token)
        {
            Key = key;
            _token = token;
        }

        public string Key { get; private set; }

        public object Value => ToValue(_token);

        public IEnumerable<DataSnapshot> Children =>
            DatabaseReference.ChildrenOf(_token).Select(c => new DataSnapshot(c.Key, c.Value)).ToList();

        public long ChildrenCount => DatabaseReference.ChildrenOf(_token).Count();

        public string GetRawJsonValue() => _token?.ToString(Formatting.None);

        private static object ToValue(JToken token) => token switch
        {
            JObject o => o.Properties().ToDictionary(p => p.Name, p => ToValue(p.Value)),
            JArray a => a.Select(ToValue).ToList(),
            JValue v => v.Value,
            _ => null
        };
    }
}
