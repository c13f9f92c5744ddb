// Stand-in for Unity's UnityEngine.AudioSource: holds its clip and volume and records what it plays
// (there is no sound here).
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private bool _loop;
        [SerializeField] private AudioMixerGroup _outputAudioMixerGroup;
        internal List<AudioClip> Played = new List<AudioClip>();

        public AudioClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return _outputAudioMixerGroup; }
            set { _outputAudioMixerGroup = value; }
        }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // No playback runs, so isPlaying stays true until Stop, even for a non-looping clip,
            // which Unity would end when the clip finishes.
            isPlaying = _clip != null;
            Played.Add(_clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Played.Add(clip);
        }
    }
}
