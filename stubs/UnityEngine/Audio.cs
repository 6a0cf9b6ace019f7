// Stand-in for the Unity engine: audio sources and clips keep their state; no sound is played.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;
        [SerializeField] private int m_Frequency = 44100;
        [SerializeField] private int m_Channels = 2;

        /// <summary>A placeholder clip (missing art) of no length.</summary>
        public AudioClip() { }

        public float length => m_Length;
        public int frequency => m_Frequency;
        public int channels => m_Channels;
        public int samples => (int)(m_Length * m_Frequency);
        public bool LoadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f, m_Channels = channels, m_Frequency = frequency };
        }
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
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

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

        public float time
        {
            get => _playing ? Time.unscaledTime - _startTime : 0f;
            set => _startTime = Time.unscaledTime - value;
        }

        public void Play()
        {
            _playing = true;
            _paused = false;
            _startTime = Time.unscaledTime;
        }

        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void Stop() { _playing = false; _paused = false; }
        public void Pause() => _paused = true;
        public void UnPause() => _paused = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
