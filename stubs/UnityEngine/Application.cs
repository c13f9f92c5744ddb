// Stand-in for Unity's UnityEngine.Application: the network reachability and the folder for saved data,
// both set by the engine host.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath { get; set; } = Path.GetTempPath();
    }
}
