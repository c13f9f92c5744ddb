// Stand-in for Firebase's Query: reads a node, optionally only the children matching a value.
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class Query
    {
        private string _orderBy;
        private string _equalTo;
        private bool _filtered;

        internal Query(string path)
        {
            Path = path;
        }

        internal string Path { get; }

        /// <summary>
        /// Only records the child path for EqualTo; children keep their stored order, whereas
        /// Firebase sorts them by that child's value.
        /// </summary>
        public Query OrderByChild(string path) => new Query(Path) { _orderBy = path };

        public Query EqualTo(string value) => new Query(Path) { _orderBy = _orderBy, _equalTo = value, _filtered = true };

        public Task<DataSnapshot> GetValueAsync()
        {
            var node = DatabaseReference.Read(Path);
            if (_filtered)
            {
                var kept = new JObject(DatabaseReference.ChildrenOf(node)
                    .Where(c => DatabaseReference.Find(c.Value, _orderBy) is JValue v && v.Type == JTokenType.String && (string)v == _equalTo)
                    .Select(c => new JProperty(c.Key, c.Value)));
                node = kept.HasValues ? kept : null;
            }

            return Task.FromResult(new DataSnapshot(DatabaseReference.KeyOf(Path), node));
        }
    }
}
