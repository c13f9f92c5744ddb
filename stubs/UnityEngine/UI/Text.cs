// Stand-in for Unity's UnityEngine.UI.Text: a label; its preferred height is 20 units a line.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public float preferredHeight => string.IsNullOrEmpty(_text) ? 0f : _text.Split('\n').Length * 20f;
    }
}
