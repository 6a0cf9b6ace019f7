/*
 * Crossfades music on a required AudioSource. Fade stores the next clip, volume and loop flag,
 * then either starts a fade-out or switches at once when nothing is playing or the source is
 * disabled. Update lowers the volume by FadeSpeed per second until it falls to FadeOutThreshold,
 * swaps in the stored clip at zero volume, then raises the volume to the stored target. Playback
 * always starts through SoundManager.PlayMusic.
 */
using UnityEngine;

/// <summary>
/// Audio source that crossfades from one audio clip to another.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class FadingAudioSource : MonoBehaviour
{
	public enum FadeState
	{
		None,
		FadingOut,
		FadingIn
	}

	private AudioSource audioSource;
	private FadeState fadeState;
	/// <summary>
	/// The fade-out ends once volume is at or below this. With FadeSpeed 0.05, a source at volume 1
	/// takes about (1 - 0.05) / 0.05 = 19 seconds to get there.
	/// </summary>
	public float FadeOutThreshold = 0.05f;
	public float FadeSpeed = 0.05f;

	private AudioClip nextClip;
	private bool nextClipLoop;
	private float nextClipVolume;

	public AudioClip Clip
	{
		get
		{
			return this.audioSource.clip;
		}
	}

	public bool IsPlaying
	{
		get
		{
			return this.audioSource.isPlaying;
		}
	}

	public bool Loop
	{
		get
		{
			return this.audioSource.loop;
		}
	}

	public float Volume
	{
		get
		{
			return this.audioSource.volume;
		}
	}

    public void Fade(AudioClip clip, float volume, bool loop)
    {
        // A null clip is ignored, and any fade already in progress continues unchanged.
        if (clip == null) return;

        nextClip = clip;
        nextClipVolume = volume;
        nextClipLoop = loop;

        // Fade out the current clip.
        if (this.audioSource.enabled)
        {
            if (this.IsPlaying)
            {
                this.fadeState = FadeState.FadingOut;
            }
            else
            {
                this.FadeToNextClip();
            }
        }
        else
        {
            this.FadeToNextClip();
        }
    }

    public void Play()
    {
        // Play does not reset the volume, so it climbs from its current level toward the volume
        // last given to Fade.
        fadeState = FadeState.FadingIn;
        SoundManager.Instance.PlayMusic(audioSource);
    }

    public void Stop()
    {
        audioSource.Stop();
        fadeState = FadeState.None;
    }

	// Use this for initialization
	void Awake()
	{
		this.audioSource = GetComponent<AudioSource>();
	}

	private void FadeToNextClip()
	{
		// Start the new clip.
		this.audioSource.clip = this.nextClip;
		this.audioSource.loop = this.nextClipLoop;
		this.fadeState = FadeState.FadingIn;
		// Starting at zero lets Update raise the volume step by step toward nextClipVolume.
		this.audioSource.volume = 0f;

		if (this.audioSource.enabled)
        {
            SoundManager.Instance.PlayMusic(audioSource);
		}
	}

	private void OnDisable()
	{
		// Disabling the component also disables the AudioSource, which makes Update return early.
		// OnEnable re-enables the source but does not restart playback.
		this.audioSource.enabled = false;
		this.Stop();
	}

	private void OnEnable()
	{
		this.audioSource.enabled = true;
	}

	// Update is called once per frame
	void Update()
	{
		if (this.audioSource.enabled == false)
		{
			return;
		}

		if (this.fadeState == FadeState.FadingOut)
		{
			if (this.audioSource.volume > this.FadeOutThreshold)
			{
				this.audioSource.volume -= this.FadeSpeed * Time.deltaTime;
			}
			else
			{
				this.FadeToNextClip();
			}
		}
		else if (this.fadeState == FadeState.FadingIn)
		{
			if (this.audioSource.volume < this.nextClipVolume)
			{
				this.audioSource.volume += this.FadeSpeed * Time.deltaTime;
			}
			else
			{
				this.fadeState = FadeState.None;
			}
		}
	}
}
