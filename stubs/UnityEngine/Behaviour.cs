// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and receives the lifecycle
// calls (Awake, Start, Update).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool Awoken;
        internal bool Started;

        public bool enabled { get; set; } = true;
    }
}
