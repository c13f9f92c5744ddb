// Stand-in for Unity's UnityEngine.UI.Image: shows a sprite.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        /// <summary>
        /// Sizes the image to its sprite's pixels.
        /// </summary>
        public void SetNativeSize()
        {
            if (_sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(_sprite.texture.width, _sprite.texture.height);
            }
        }
    }
}
