// Stand-in for UnityEngine.AudioSource and AudioClip: they hold their values and make no sound.
// isPlaying is true from Play until Stop.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public bool isPlaying { get { return playing; } }

        public void Play() { playing = clip != null; time = 0f; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { playing = false; time = 0f; }
    }
}
