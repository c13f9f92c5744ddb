// Stand-in for Unity's UnityEngine.Transform: the hierarchy and positions (no rotation or scale in the
// position: position = parent's position + localPosition).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Reparenting moves the transform between child lists, keeps its world position unless told
    /// otherwise, and reports the activation change to Scene.
    /// </summary>
    public class Transform : Component
    {
        internal Transform Parent;
        internal List<Transform> Children = new List<Transform>();
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return Parent == null ? _localPosition : Parent.position + _localPosition; }
            set { _localPosition = Parent == null ? value : value - Parent.position; }
        }

        public Transform parent
        {
            get { return Parent; }
            set { SetParent(value); }
        }

        public int childCount => Children.Count;

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var wasActive = gameObject.activeInHierarchy;
            var world = position;
            Parent?.Children.Remove(this);
            Parent = parent;
            parent?.Children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            Scene.ActivationChanged(gameObject, wasActive);
        }

        public int GetSiblingIndex()
        {
            // A root transform gives 0 here, unlike Unity, where a root's index is its place among
            // the scene's root objects.
            return Parent == null ? 0 : Parent.Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (Parent != null)
            {
                Parent.Children.Remove(this);
                Parent.Children.Insert(Mathf.Clamp(index, 0, Parent.Children.Count), this);
            }
        }
    }
}
