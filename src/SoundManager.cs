using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name. Each name gets its own AudioSource on a child object, made on
/// first use with the clip of that name (from the list set on the manager, else from
/// Resources/Sounds); one piece of music plays at a time. Follows the music and sound settings.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    private const string SOUND_PATH = "Sounds/";

    [SerializeField] private List<AudioClip> m_Clips = new List<AudioClip>();

    private readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
    private readonly Dictionary<AudioSource, Coroutine> _fades = new Dictionary<AudioSource, Coroutine>();
    private readonly Dictionary<AudioSource, float> _baseVolumes = new Dictionary<AudioSource, float>();
    private AudioSource _music;
    private bool _musicOn = true;
    private bool _soundOn = true;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        GameEvents.OnSettingsUpdated += OnSettingsUpdated;
        if (GameManager.Instance != null)
        {
            OnSettingsUpdated(GameManager.Instance.LoadSettings());
        }
    }

    public override void OnDestroy()
    {
        GameEvents.OnSettingsUpdated -= OnSettingsUpdated;
        base.OnDestroy();
    }

    /// <summary>
    /// The source that plays the named sound.
    /// </summary>
    public AudioSource GetSound(string soundName)
    {
        AudioSource source;
        if (_sources.TryGetValue(soundName, out source) && source != null)
        {
            return source;
        }

        GameObject sourceObject = new GameObject(soundName);
        sourceObject.transform.SetParent(transform, false);
        source = sourceObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = FindClip(soundName);

        _sources[soundName] = source;
        return source;
    }

    /// <summary>
    /// A volume below 0 keeps the source's own volume. With oneShot the clip is layered over any
    /// play already running on the source instead of restarting it.
    /// </summary>
    public void PlaySound(string soundName, float delay = 0f, float volume = -1f, float pitch = 1f, bool oneShot = false)
    {
        PlaySound(GetSound(soundName), delay, volume, pitch, oneShot);
    }

    public void PlaySound(AudioSource source, float delay = 0f, float volume = -1f, float pitch = 1f, bool oneShot = false)
    {
        if (source == null)
        {
            return;
        }

        StopFading(source);
        if (volume >= 0f)
        {
            source.volume = volume;
        }
        source.pitch = pitch;
        source.mute = source == _music ? !_musicOn : !_soundOn;

        if (oneShot)
        {
            source.PlayOneShot(source.clip);
        }
        else if (delay > 0f)
        {
            source.PlayDelayed(delay);
        }
        else
        {
            source.Play();
        }
    }

    /// <summary>
    /// Plays the sound positioned at the spot, so the map's sounds come from where they happen.
    /// </summary>
    public void PlaySoundAtSpot(Spot spot, string soundName, float delay = 0f, float volume = -1f, float pitch = 1f)
    {
        AudioSource source = GetSound(soundName);
        source.transform.position = spot.transform.position;
        PlaySound(source, delay, volume, pitch);
    }

    /// <summary>
    /// Loops the named sound as the music, stopping any other music; when this music is already
    /// playing it is left running rather than restarted.
    /// </summary>
    public void PlayMusic(string soundName)
    {
        AudioSource source = GetSound(soundName);
        source.loop = true;
        if (source == _music && source.isPlaying)
        {
            return;
        }

        PlayMusic(source);
    }

    /// <summary>
    /// Plays the source from its start as the music, stopping the music that was playing.
    /// </summary>
    public void PlayMusic(AudioSource source)
    {
        if (_music != null && _music != source)
        {
            StopAudio(_music);
        }

        _music = source;
        source.mute = !_musicOn;
        source.Play();
    }

    public void StopAudio(string soundName)
    {
        StopAudio(GetSound(soundName));
    }

    public void StopAudio(AudioSource source)
    {
        StopFading(source);
        source.Stop();
    }

    public void StopAudioAfter(string soundName, float delay)
    {
        StartCoroutine(StopAfter(GetSound(soundName), delay));
    }

    /// <summary>
    /// Starts the sound silent and raises it to its full volume over fadeTime. As music it
    /// replaces the music that was playing; a sound that is already playing only has its volume
    /// raised.
    /// </summary>
    public void FadeIn(string soundName, float fadeTime = 1f, bool asMusic = false)
    {
        AudioSource source = GetSound(soundName);
        float targetVolume = BaseVolume(source);

        if (asMusic)
        {
            if (source != _music || !source.isPlaying)
            {
                source.volume = 0f;
                source.loop = true;
                PlayMusic(source);
            }
        }
        else if (!source.isPlaying)
        {
            source.mute = !_soundOn;
            source.volume = 0f;
            source.Play();
        }

        StartFade(source, targetVolume, fadeTime, false);
    }

    public void FadeOut(string soundName, float fadeTime = 1f)
    {
        FadeOut(GetSound(soundName), fadeTime);
    }

    /// <summary>
    /// Lowers the volume to silence over fadeTime, then stops the source and gives back its volume
    /// for the next play.
    /// </summary>
    public void FadeOut(AudioSource source, float fadeTime = 1f)
    {
        BaseVolume(source);
        StartFade(source, 0f, fadeTime, true);
    }

    public void FadeOutAfter(string soundName, float delay, float fadeTime = 1f)
    {
        StartCoroutine(FadeOutDelayed(GetSound(soundName), delay, fadeTime));
    }

    /// <summary>
    /// Stops a running fade where it is, leaving the source playing at its current volume.
    /// </summary>
    public void StopFading(string soundName)
    {
        StopFading(GetSound(soundName));
    }

    private void StopFading(AudioSource source)
    {
        Coroutine fade;
        if (_fades.TryGetValue(source, out fade))
        {
            if (fade != null)
            {
                StopCoroutine(fade);
            }
            _fades.Remove(source);
        }
    }

    private void StartFade(AudioSource source, float targetVolume, float fadeTime, bool stopAtEnd)
    {
        StopFading(source);
        _fades[source] = StartCoroutine(Fade(source, targetVolume, fadeTime, stopAtEnd));
    }

    private IEnumerator Fade(AudioSource source, float targetVolume, float fadeTime, bool stopAtEnd)
    {
        float startVolume = source.volume;
        float time = 0f;

        while (time < fadeTime)
        {
            time += Time.unscaledDeltaTime;
            source.volume = Mathf.Lerp(startVolume, targetVolume, time / fadeTime);
            yield return null;
        }

        source.volume = targetVolume;
        _fades.Remove(source);

        if (stopAtEnd)
        {
            source.Stop();
            source.volume = BaseVolume(source);
        }
    }

    private IEnumerator StopAfter(AudioSource source, float delay)
    {
        yield return new WaitForSeconds(delay);
        StopAudio(source);
    }

    private IEnumerator FadeOutDelayed(AudioSource source, float delay, float fadeTime)
    {
        yield return new WaitForSeconds(delay);
        FadeOut(source, fadeTime);
    }

    /// <summary>
    /// The volume the source had before any fade touched it.
    /// </summary>
    private float BaseVolume(AudioSource source)
    {
        float volume;
        if (!_baseVolumes.TryGetValue(source, out volume))
        {
            volume = source.volume;
            _baseVolumes[source] = volume;
        }

        return volume;
    }

    private AudioClip FindClip(string soundName)
    {
        for (int i = 0; i < m_Clips.Count; i++)
        {
            if (m_Clips[i] != null && m_Clips[i].name == soundName)
            {
                return m_Clips[i];
            }
        }

        return Resources.Load<AudioClip>(SOUND_PATH + soundName);
    }

    private void OnSettingsUpdated(SettingsData settings)
    {
        _musicOn = settings.musicOn;
        _soundOn = settings.soundOn;

        foreach (KeyValuePair<string, AudioSource> sound in _sources)
        {
            if (sound.Value != null)
            {
                sound.Value.mute = sound.Value == _music ? !_musicOn : !_soundOn;
            }
        }
    }
}
