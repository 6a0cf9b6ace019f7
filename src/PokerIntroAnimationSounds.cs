/*
 * Exposes public no-argument methods that each play one fixed named clip through the shared
 * SoundManager instance's PlayMusic, so they can be triggered by name.
 */
using UnityEngine;

public class PokerIntroAnimationSounds : MonoBehaviour
{
	public PokerIntroAnimationSounds()
	{
	}

	public void PlayImpactSound()
	{
		SoundManager.Instance.PlayMusic("SpotImpact");
	}

	public void PlayEarningSound()
	{
		SoundManager.Instance.PlayMusic("SponsorshipReward");
	}

	public void PlaySwoopSound()
	{
		SoundManager.Instance.PlayMusic("OpenMenu");
	}

	public void PlayFlySound()
	{
		SoundManager.Instance.PlayMusic("Bust");
	}
}
