// Stand-in for Unity's UnityEngine.Events.UnityEventBase: persistent listeners set in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        /// <summary>
        /// What the inspector sets: a call of the target's public method, with an optional argument.
        /// </summary>
        public void AddPersistentListener(Object target, string method, string argument = null)
        {
            _persistentCalls.Add(new PersistentCall { Target = target, Method = method, Argument = argument });
        }

        public void AddPersistentListener(Object target, string method, Object argument)
        {
            _persistentCalls.Add(new PersistentCall { Target = target, Method = method, ObjectArgument = argument });
        }

        protected void InvokePersistent()
        {
            foreach (var call in _persistentCalls.ToArray())
            {
                call.Invoke();
            }
        }
    }
}
