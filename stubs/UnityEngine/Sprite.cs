// Stand-in for Unity's UnityEngine.Sprite: an image asset; here a blank placeholder of a given size.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite(string name, Texture2D texture)
        {
            this.name = name;
            this.texture = texture;
        }

        public Texture2D texture { get; }
    }
}
