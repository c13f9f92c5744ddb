// Stand-in for Unity's UnityEngine.UI.Slider: a value kept between minValue and maxValue.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [SerializeField] private float _value;
        public float minValue = 0f;
        public float maxValue = 1f;

        public float value
        {
            get { return _value; }
            set { _value = value < minValue ? minValue : value > maxValue ? maxValue : value; }
        }
    }
}
