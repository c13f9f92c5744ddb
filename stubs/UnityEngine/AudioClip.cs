// Stand-in for Unity's UnityEngine.AudioClip: a sound asset, known by its name; here a blank placeholder.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }
}
