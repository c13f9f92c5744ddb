// Stand-in for Unity's UnityEngine.Audio.AudioMixerGroup: a group of a mixer that sources play into.
namespace UnityEngine.Audio
{
    public sealed class AudioMixerGroup : Object
    {
        public AudioMixerGroup(AudioMixer audioMixer)
        {
            this.audioMixer = audioMixer;
        }

        public AudioMixer audioMixer { get; }
    }
}
