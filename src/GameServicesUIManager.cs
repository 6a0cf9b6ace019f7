/*
 * Keeps the sign-in, achievements and leaderboards buttons in step with the game service state and
 * forwards their clicks to GameServicesManager. Start sets the initial look from
 * GameServicesManager.instance.signedIn, so that instance must exist by then. Later changes come
 * from the static sign-in events, which are subscribed in Awake and removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;


/// <summary>
/// Responisible for the game service UI elements an sign in, achievements and leaderboards
/// </summary>
public class GameServicesUIManager : MonoBehaviour
{
	[Header("GameServices")]
	public Text signInText;
	public Image signInImage;
	public Image achievementsImage;
	public Image leaderboardsImage;

	[Header("Google")]
	public Sprite gpgsSignedInSprite;
	public Sprite gpgsSignedOutSprite;
	public Sprite gpgsAchievementSprite;
	public Sprite gpgsLeaderboardSprite;

	[Header("Apple")]
	public bool disableAdditiveButtons = false;
	public Sprite gcSprite;
	public Sprite gcSpriteEnabled;
	
	void Awake()
	{
		GameServicesManager.GPGSSignedIn += OnGPGSSignedIn;
		GameServicesManager.GPGSSignedOut += OnGPGSSignedOut;
		GameServicesManager.GCSignedIn += OnGCSignedIn;
	}

	void OnDestroy()
	{
		GameServicesManager.GPGSSignedIn -= OnGPGSSignedIn;
		GameServicesManager.GPGSSignedOut -= OnGPGSSignedOut;
		GameServicesManager.GCSignedIn -= OnGCSignedIn;
	}

	void Start ()
	{
		if(GameServicesManager.instance.signedIn)
		{
			SetGPGSButtons(true);
		}
		else
		{
			SetGPGSButtons(false);
		}
	}

	/// <summary>
	/// Only the sign-in sprite and text depend on the state; the leaderboard and achievement
	/// sprites are the same either way.
	/// </summary>
	private void SetGPGSButtons(bool signedIn)
	{
		if(signedIn)
		{
			signInImage.sprite = gpgsSignedInSprite;
			if (signInText != null)
			{
				signInText.text = "SIGN OUT";
			}
			leaderboardsImage.sprite = gpgsLeaderboardSprite;
			achievementsImage.sprite = gpgsAchievementSprite;
		}
		else
		{
			signInImage.sprite = gpgsSignedOutSprite;
			if (signInText != null)
			{
				signInText.text = "SIGN IN";
			}
			leaderboardsImage.sprite = gpgsLeaderboardSprite;
			achievementsImage.sprite = gpgsAchievementSprite;
		}
	}

	/// <summary>
	/// Gives every button gcSprite at native size. With disableAdditiveButtons, the achievements
	/// button is hidden and a signed-in state swaps the sign-in sprite to gcSpriteEnabled; without
	/// it, both extra buttons are shown.
	/// </summary>
	private void SetGCButtons(bool signedIn)
	{
		if (signedIn)
		{
			if (signInText != null)
			{
				signInText.text = "SIGNED IN";
			}
		}
		else
		{
			if (signInText != null)
			{
				signInText.text = "SIGN IN";
			}
		}

		signInImage.sprite = gcSprite;
		signInImage.SetNativeSize();

		if (disableAdditiveButtons)
		{
			leaderboardsImage.sprite = gcSprite;
			leaderboardsImage.SetNativeSize();

			achievementsImage.gameObject.SetActive(false);

			if (signedIn)
				signInImage.sprite = gcSpriteEnabled;
		}
		else
		{
			leaderboardsImage.sprite = gcSprite;
			leaderboardsImage.gameObject.SetActive(true);
			leaderboardsImage.SetNativeSize();

			achievementsImage.sprite = gcSprite;
			achievementsImage.gameObject.SetActive(true);
			achievementsImage.SetNativeSize();
		}
	}

	private void OnGPGSSignedIn(object sender, EventArgs e)
	{
		SetGPGSButtons(true);
	}

	private void OnGPGSSignedOut(object sender, EventArgs e)
	{
		SetGPGSButtons(false);
	}

	private void OnGCSignedIn(object sender, EventArgs e)
	{
		SetGCButtons(true);
	}

	public void ToggleSignInOut()
	{
		GameServicesManager.instance.ToggleSignInOut();
	}
	
	public void ShowAchievements()
	{
		GameServicesManager.instance.ShowAchievements();
	}

	public void ShowLeaderboards()
	{
		GameServicesManager.instance.ShowLeaderboard();
	}
}
