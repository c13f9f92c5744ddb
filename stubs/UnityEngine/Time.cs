// Stand-in for Unity's UnityEngine.Time: the frame's scaled delta time, the scaled time and the time scale.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time => (float)Scene.Time;

        public static float timeScale { get; set; } = 1f;
    }
}
