// Stand-in for Unity's UnityEngine.Input: the characters typed this frame, set by the engine host.
namespace UnityEngine
{
    public static class Input
    {
        public static string inputString { get; set; } = string.Empty;
    }
}
