// Part of the Unity engine stand-in: the "main thread". Tasks queued here (continuations the game's
// code makes with ContinueWith while a frame runs, and actions posted by other threads) run on the
// thread that steps the frames, at the start of the next frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal class MainThreadScheduler : TaskScheduler
    {
        private readonly ConcurrentQueue<Task> _queue = new ConcurrentQueue<Task>();

        protected override void QueueTask(Task task)
        {
            _queue.Enqueue(task);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return !taskWasPreviouslyQueued && TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return _queue.ToArray();
        }

        /// <summary>
        /// Runs the tasks queued so far; those they queue wait for the next call.
        /// </summary>
        public void RunQueued()
        {
            for (var count = _queue.Count; count > 0 && _queue.TryDequeue(out var task); count--)
            {
                TryExecuteTask(task);
            }
        }

        public void Run(Action action)
        {
            var task = new Task(action);
            task.RunSynchronously(this);
            task.GetAwaiter().GetResult();
        }

        public void Post(Action action)
        {
            new Task(action).Start(this);
        }
    }
}
