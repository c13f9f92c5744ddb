// Stand-in for Firebase's DatabaseReference: a path in the in-memory JSON tree, with child events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Handler = System.EventHandler<Firebase.Database.ChildChangedEventArgs>;

namespace Firebase.Database
{
    /// <summary>
    /// Keeps one static JSON tree in process memory, shared by every reference and lost at exit,
    /// whereas Firebase reads and writes a server database through a local cache.
    /// </summary>
    public class DatabaseReference : Query
    {
        private static JToken _tree = new JObject();
        private static object _lock = new object();
        // Listeners by path, shared by every reference to that path.
        private static Dictionary<string, Handler> _changed = new Dictionary<string, Handler>();
        private static Dictionary<string, Handler> _removed = new Dictionary<string, Handler>();

        internal DatabaseReference(string path) : base(string.Join("/", Split(path)))
        {
        }

        public event Handler ChildChanged
        {
            add { Listen(_changed, value, true); }
            remove { Listen(_changed, value, false); }
        }

        public event Handler ChildRemoved
        {
            add { Listen(_removed, value, true); }
            remove { Listen(_removed, value, false); }
        }

        public string Key => KeyOf(Path);

        public DatabaseReference Child(string path) => new DatabaseReference(Path + "/" + path);

        public Task RemoveValueAsync() => Write(null);

        public Task SetRawJsonValueAsync(string json)
        {
            JToken value;
            try
            {
                var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
                value = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<JToken>(json, settings);
            }
            catch (JsonException e)
            {
                return Task.FromException(new FirebaseException(1, "Invalid JSON: " + e.Message));
            }

            return Write(value);
        }

        internal static JToken Read(string path)
        {
            lock (_lock)
            {
                var node = Find(_tree, path);
                return node is JContainer c && !c.HasValues ? null : node?.DeepClone();
            }
        }

        internal static string KeyOf(string path) => path.Length == 0 ? null : path.Substring(path.LastIndexOf('/') + 1);

        internal static JToken Find(JToken node, string path)
        {
            return Split(path).Aggregate(node, (n, key) => ChildrenOf(n).FirstOrDefault(c => c.Key == key).Value);
        }

        internal static IEnumerable<KeyValuePair<string, JToken>> ChildrenOf(JToken node)
        {
            return node is JObject o
                ? o.Properties().Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value))
                : (node as JArray ?? new JArray()).Select((v, i) => new KeyValuePair<string, JToken>(i.ToString(CultureInfo.InvariantCulture), v))
                    .Where(c => c.Value.Type != JTokenType.Null);
        }

        private static string[] Split(string path) => (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);

        // Returns node with value put at segments[index..] (null removes), dropping nodes left empty.
        private static JToken With(JToken node, string[] segments, int index, JToken value)
        {
            if (index == segments.Length)
            {
                return value is JContainer c && !c.HasValues || value?.Type == JTokenType.Null ? null : value;
            }

            var obj = node as JObject ?? new JObject();
            var child = With(obj[segments[index]], segments, index + 1, value);
            if (child == null)
            {
                obj.Remove(segments[index]);
            }
            else if (!ReferenceEquals(child, obj[segments[index]]))
            {
                obj[segments[index]] = child;
            }

            return obj.HasValues ? obj : null;
        }

        /// <summary>
        /// The returned task is already complete when the caller gets it, whereas Firebase
        /// completes a write's task only once the server acknowledges it.
        /// </summary>
        private Task Write(JToken value)
        {
            var raise = new List<Action>();
            lock (_lock)
            {
                var before = _changed.Keys.Union(_removed.Keys).ToDictionary(p => p, p => Find(_tree, p)?.DeepClone());
                _tree = With(_tree, Split(Path), 0, value);
                foreach (var p in before.Keys)
                {
                    var after = Find(_tree, p);
                    foreach (var old in ChildrenOf(before[p]))
                    {
                        var now = Find(after, old.Key);
                        if ((now == null || !JToken.DeepEquals(now, old.Value)) && (now == null ? _removed : _changed).TryGetValue(p, out var handler))
                        {
                            var args = new ChildChangedEventArgs { Snapshot = new DataSnapshot(old.Key, now?.DeepClone() ?? old.Value) };
                            raise.Add(() => handler(new DatabaseReference(p), args));
                        }
                    }
                }
            }

            raise.ForEach(r => r());
            return Task.CompletedTask;
        }

        private void Listen(Dictionary<string, Handler> handlers, Handler handler, bool add)
        {
            lock (_lock)
            {
                handlers.TryGetValue(Path, out var current);
                handlers[Path] = add ? current + handler : current - handler;
                if (handlers[Path] == null)
                {
                    handlers.Remove(Path);
                }
            }
        }
    }
}
