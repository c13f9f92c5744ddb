// Stand-in for Unity's UnityEngine.Coroutine: a running coroutine and what it waits on.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal Behaviour Owner;
        internal IEnumerator Routine;
        internal bool Stopped;
        internal int Frame;
        internal double ResumeAt;
        internal CustomYieldInstruction Waiting;

        internal bool Ready => Frame < Scene.Frame && Scene.Time >= ResumeAt && (Waiting == null || !Waiting.keepWaiting);
    }
}
