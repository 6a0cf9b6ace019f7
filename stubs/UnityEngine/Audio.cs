// Stand-in for the Unity engine: audio sources and clips keep their state; no sound is played.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        /// <summary>A placeholder clip (missing art) of no length.</summary>
        public AudioClip() { }

        public float length => m_Length;
    }

    /// <summary>
    /// Play marks the source playing; it stops on Stop, or once a non-looping clip's length of
    /// unscaled time has passed (a clip of no length plays until stopped).
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool _playing;
        private bool _paused;
        private float _startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>The clip last given to PlayOneShot (nothing is heard).</summary>
        public AudioClip lastOneShot { get; private set; }

        public bool isPlaying
        {
            get
            {
                if (!_playing || _paused) return false;
                if (!loop && clip != null && clip.length > 0f && Time.unscaledTime - _startTime >= clip.length / Math.Max(0.01f, Math.Abs(pitch)))
                    _playing = false;
                return _playing;
            }
        }

        public void Play()
        {
            _playing = true;
            _paused = false;
            _startTime = Time.unscaledTime;
        }
        public void PlayDelayed(float delay) => Play();
        public void Stop() { _playing = false; _paused = false; }
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }
}
