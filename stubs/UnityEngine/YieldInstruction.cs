// Stand-in for Unity's UnityEngine.YieldInstruction: the base of what a coroutine waits on.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
