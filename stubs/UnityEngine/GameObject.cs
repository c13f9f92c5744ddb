// Stand-in for Unity's UnityEngine.GameObject: components, activation (which wakes components and stops
// coroutines) and Find among active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> Components = new List<Component>();
        private bool _activeSelf = true;

        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool rectTransform, bool activeSelf)
        {
            this.name = name;
            _activeSelf = activeSelf;
            transform = (Transform)Attach(rectTransform ? typeof(RectTransform) : typeof(Transform));
            Scene.Objects.Add(this);
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.Parent == null || transform.Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            var wasActive = activeInHierarchy;
            _activeSelf = value;
            // Only Awake runs after activation and only coroutine stops after deactivation; Unity
            // also sends OnEnable or OnDisable.
            Scene.ActivationChanged(this, wasActive);
        }

        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        public T GetComponent<T>()
        {
            foreach (var component in Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var component in Components)
            {
                if (component is T item)
                {
                    found.Add(item);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            var component = GetComponent<T>();
            for (var i = 0; component == null && i < transform.Children.Count; i++)
            {
                component = transform.Children[i].gameObject.GetComponentInChildren<T>();
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = Attach(type);
            if (activeInHierarchy)
            {
                Scene.Awake(component);
            }
            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            if (component is Behaviour behaviour)
            {
                Scene.Behaviours.Add(behaviour);
            }
            return component;
        }

        /// <summary>
        /// Matches the whole name only; Unity also reads a name containing a slash as a hierarchy
        /// path.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var gameObject in Scene.Objects)
            {
                if (gameObject.name == name && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }
            return null;
        }
    }
}
