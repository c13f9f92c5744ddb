// Stand-in for Unity's UnityEngine.UI.Graphic: a visible UI part with a color.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public RectTransform rectTransform => transform as RectTransform;
    }
}
