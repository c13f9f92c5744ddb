// Stand-in for Unity's UnityEngine.UI.VerticalLayoutGroup: lays children out in a column, aligned as set.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : MonoBehaviour
    {
        public TextAnchor childAlignment;
    }
}
