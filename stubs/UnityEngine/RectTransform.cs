// Stand-in for Unity's UnityEngine.RectTransform: a Transform with a size; anchoredPosition is the
// local x, y.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 _sizeDelta;
        [SerializeField] private Vector2 _offsetMin;
        [SerializeField] private Vector2 _offsetMax;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        /// <summary>
        /// Stored apart here; in Unity offsetMin and offsetMax also move sizeDelta and
        /// anchoredPosition.
        /// </summary>
        public Vector2 offsetMin
        {
            get { return _offsetMin; }
            set { _offsetMin = value; }
        }

        public Vector2 offsetMax
        {
            get { return _offsetMax; }
            set { _offsetMax = value; }
        }
    }
}
