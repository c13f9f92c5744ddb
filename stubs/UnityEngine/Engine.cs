// Part of the Unity engine stand-in: the entry points of the engine host. It loads a scene built in
// code, steps the frames and runs the main thread.
using System;

namespace UnityEngine
{
    public static class Engine
    {
        private static MainThreadScheduler _scheduler = new MainThreadScheduler();

        internal static System.Threading.Tasks.TaskScheduler MainThread => _scheduler;

        /// <summary>
        /// Queues an action to run on the main thread at the start of the next frame; any thread may call it.
        /// </summary>
        public static void Post(Action action)
        {
            _scheduler.Post(action);
        }

        /// <summary>
        /// Runs an action on the main thread now, so that the continuations it makes come back to it.
        /// </summary>
        public static void Run(Action action)
        {
            _scheduler.Run(action);
        }

        /// <summary>
        /// Loads a scene as Unity does: the roots, built inactive, are all activated before the first
        /// Awake, then their components wake in hierarchy order.
        /// </summary>
        public static void LoadScene(params GameObject[] roots)
        {
            Run(() =>
            {
                foreach (var root in roots)
                {
                    root.SetActiveSilently(true);
                }
                foreach (var root in roots)
                {
                    Scene.ActivationChanged(root, false);
                }
            });
        }

        /// <summary>
        /// One frame of the given seconds (scaled by Time.timeScale): the main thread's queued tasks, then
        /// Start, Update, coroutines and destroys. The typed input lasts for this frame.
        /// </summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Scene.Time += Time.deltaTime;
            Scene.Frame++;
            _scheduler.Post(Scene.RunFrame);
            _scheduler.RunQueued();
            Input.inputString = string.Empty;
        }
    }
}
