// Stand-in for Unity's UnityEngine.TextAsset: a text file of the game's resources.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
