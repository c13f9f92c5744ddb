// Stand-in for Unity's UnityEngine.UI.RawImage: shows a texture.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        [SerializeField] private Texture2D _texture;

        public Texture2D texture
        {
            get { return _texture; }
            set { _texture = value; }
        }
    }
}
