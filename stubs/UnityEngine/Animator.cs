// Stand-in for Unity's UnityEngine.Animator: the animation a trigger plays can end with an animation
// event, a method called by name on the same GameObject after the clip's length.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        [SerializeField] private List<AnimationEvent> _events = new List<AnimationEvent>();

        /// <summary>
        /// What the scene's animation clips hold: the trigger's clip calls the method after its length.
        /// </summary>
        public void AddEvent(string trigger, string method, float length)
        {
            _events.Add(new AnimationEvent { Trigger = trigger, Method = method, Length = length });
        }

        public void SetTrigger(string name)
        {
            foreach (var animationEvent in _events)
            {
                if (animationEvent.Trigger == name && gameObject.activeInHierarchy)
                {
                    Scene.StartCoroutine(this, Play(animationEvent));
                }
            }
        }

        private IEnumerator Play(AnimationEvent animationEvent)
        {
            yield return new WaitForSeconds(animationEvent.Length);
            foreach (var component in gameObject.Components.ToArray())
            {
                Scene.Call(component, animationEvent.Method);
            }
        }

        [Serializable]
        private class AnimationEvent
        {
            public string Trigger;
            public string Method;
            public float Length;
        }
    }
}
