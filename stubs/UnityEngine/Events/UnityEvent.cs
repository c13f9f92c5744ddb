// Stand-in for Unity's UnityEngine.Events.UnityEvent: persistent listeners, then runtime ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            _calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in _calls.ToArray())
            {
                call();
            }
        }
    }
}
