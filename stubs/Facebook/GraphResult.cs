// Stand-in for the Facebook SDK's Graph result, as FB.API hands it back.
using System.Collections.Generic;

namespace Facebook.Unity
{
    internal class GraphResult : IGraphResult
    {
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string Error { get; set; }
    }
}
