// Stand-in for the Facebook SDK's IGraphResult: the answer to a Graph request.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IGraphResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        string Error { get; }
    }
}
