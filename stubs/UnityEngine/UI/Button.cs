// Stand-in for Unity's UnityEngine.UI.Button: onClick runs when the player clicks it while it is
// interactable (the engine host does the clicking).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();
        [SerializeField] private bool _interactable = true;

        public ButtonClickedEvent onClick => _onClick;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
