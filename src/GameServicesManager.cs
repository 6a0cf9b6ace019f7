/*
 * Bridges the game to the Google Play Games component. It persists across scenes as a singleton,
 * republishes GPGSManager sign-in and sign-out as its own static events and keeps signedIn in
 * step. It also forwards sign-in, leaderboard and achievement calls to the GPGSManager it finds.
 * That reference is found by polling after the first scene load, so the forwarding methods that
 * use it need it found first. When an unlock is reported back, the achievement's name, points and
 * image are fetched and raised through AchievementUnlocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SceneManagement;
using Achievement = GooglePlayGames.BasicApi.Achievement;

/// <summary>
/// Payload of AchievementUnlocked: display name, point value and the downloaded icon.
/// </summary>
public class GameServiceAchievementArgs : EventArgs
{
	public string name;
	public ulong xp;
	public Texture2D icon;

	public GameServiceAchievementArgs(string name, ulong xp, Texture2D icon)
	{
		this.name = name;
		this.xp = xp;
		this.icon = icon;
	}
}

/// <summary>
/// Responsible for interfacing with the external plugin here and the other C# scripts.
/// </summary>
[RequireComponent(typeof(GPGSManager))]
[RequireComponent(typeof(GameCenterManager))]
[RequireComponent(typeof(SteamWorksManager))]
public class GameServicesManager : MonoBehaviour
{
	public static GameServicesManager instance;

	/// <summary>
	/// Preset with empty delegates, so they can be raised without a null check.
	/// </summary>
	public static event EventHandler<GameServiceAchievementArgs> AchievementUnlocked = delegate { };
	public static event EventHandler GPGSSignedIn = delegate { };
	public static event EventHandler GPGSSignedOut = delegate { };
	public static event EventHandler GCSignedIn = delegate { };

	/// <summary>
	/// Scene name, compared case-insensitively, on which finding the service also triggers an auto
	/// sign-in check.
	/// </summary>
	[Header("Check auto sign in on this scene")]
	public string sceneToCheckAutoSignIn;
	/// <summary>
	/// Seconds CheckForAutoSignIn waits before looking for the service.
	/// </summary>
	public float waitForAutoSignInCheck;
	/// <summary>
	/// Mirrors the GPGSManager sign-in state; the UI reads it in its Start.
	/// </summary>
	public bool signedIn;

	/// <summary>
	/// Null until FindGameService sees GPGSManager.instance.
	/// </summary>
	internal GPGSManager _gameService;
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			// Only the first instance survives scene loads. Later copies destroy themselves and
			// skip the subscriptions below.
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		
		// signedIn is set before the event is raised, so listeners read the new state.
		GPGSManager.SignedIn += delegate { signedIn = true; GPGSSignedIn(this, null); };
		GPGSManager.SignedOut += delegate { signedIn = false; GPGSSignedOut(this, null); };

		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void Start ()
	{
	}

	/// <summary>
	/// Unsubscribes itself in two cases. While the intro animation is still running, it ends scene
	/// handling for good. On the first scene other than StartScreen, it starts the auto sign-in
	/// check and shows the sign-in menu once ever, unless GPGS is saved as 1 or the menu was shown
	/// before.
	/// </summary>
	private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
	{
		if (_gameService == null)
		{
			StartCoroutine(FindGameService());
		}

		if (ClusterAnimationManager.Instance != null && !ClusterAnimationManager.IsIntroAnimationDone)
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
			return;
		}

		if (SceneManager.GetActiveScene().name != "StartScreen")
		{
			StartCoroutine(CheckForAutoSignIn());
			SceneManager.sceneLoaded -= OnSceneLoaded;
			Debug.Log("<color=red>Signing in...</color>");

			if (SaveAndLoadProxy.Instance != null)
			{
				if (SaveAndLoadProxy.Instance.LoadInt("GPGS") == 1)
					return;

				if (SaveAndLoadProxy.Instance.LoadInt("EXTRA_MENU_SHOWN_GPGS") == 1)
					return;

				// Recorded before showing, so the menu appears at most once across sessions.
				SaveAndLoadProxy.Instance.SaveInt("EXTRA_MENU_SHOWN_GPGS", 1);

				if (MenuManager.Instance != null)
					MenuManager.Instance.Show<GooglePlayStoreSignInMenu>();
			}
		}
	}

	public void ToggleSignInOut()
	{
		_gameService.ToggleSignInOut();
	}

	public void SignIn()
	{
		_gameService.SignIn();
	}

	public void SignOut()
	{
		_gameService.SignOut();
	}

	public void ShowLeaderboard()
	{
		_gameService.ShowLeaderboard();
	}

	/// <summary>
	/// Empty ids are logged and dropped; scores sent before the service is found are dropped
	/// silently.
	/// </summary>
	public void SubmitToLeaderboard(int score, string leaderboard)
	{
		if (leaderboard == string.Empty)
		{
			Debug.LogError("[GameServiceManager] Invalid Leaderboard ID");
			return;
		}
		
		if (_gameService != null)
		{
			_gameService.SubmitToLeaderboard(score, leaderboard);
		}
	}

	/// <summary>
	/// Runs only when the saved GPGS value is non-zero, then waits the configured delay and for the
	/// service before asking it to check.
	/// </summary>
	public IEnumerator CheckForAutoSignIn()
	{
		if (SaveAndLoadProxy.Instance.LoadInt("GPGS") == 0)
			yield break;

		yield return new WaitForSeconds(waitForAutoSignInCheck);
		yield return FindGameService();
		_gameService.CheckForAutoSignIn();
	}

	/// <summary>
	/// Polls GPGSManager.instance once per frame until it appears.
	/// </summary>
	public IEnumerator FindGameService()
	{
		while(_gameService == null)
		{
			_gameService = GPGSManager.instance;
			yield return null;
		}

		if(SceneManager.GetActiveScene().name.ToLower() == sceneToCheckAutoSignIn.ToLower())
		{
			Debug.Log("<color=pink>Game Service: " + _gameService + "</color>");
			_gameService.CheckForAutoSignIn();
		}
		yield return null;
	}

	public void ShowAchievements()
	{
		_gameService.ShowAchievements();
	}

	/// <summary>
	/// Empty ids are rejected with a log; any other id needs the service found, as it is used
	/// without a null check.
	/// </summary>
	public void UnlockAchievement(string id)
	{
		if (id == string.Empty)
		{
			Debug.LogError("[GameServiceManager] Invalid Achievement ID");
			return;
		}

		_gameService.UnlockAchievement(id);
	}

	public void IncrementAchievement(string id, int steps)
	{
		if(id == string.Empty)
		{
			Debug.LogError("[GameServiceManager] Invalid Achievement ID");
			return;
		}

		_gameService.IncrementAchievement(id, steps);
	}

	internal void AchievementUnlockSuccess(string id)
	{
		Debug.Log("AchievementUnlockSuccess");
		StartCoroutine(GetUnlockedAchievementData(id));
	}

	/// <summary>
	/// Reads name and points from the Play Games platform and waits for the unlocked image to
	/// download. It then raises AchievementUnlocked with a null sender.
	/// </summary>
	private IEnumerator GetUnlockedAchievementData(string id)
	{
		Debug.Log("GetUnlockedAchievementData");
		string name = string.Empty;
		ulong xp = 0;
		Texture2D icon = null;

		Achievement achievement = PlayGamesPlatform.Instance.GetAchievement(id);
		name = achievement.Name;
		xp = achievement.Points;

		WWW www = new WWW(achievement.UnlockedImageUrl);
		yield return www;   // download the image
		icon = www.texture;

		AchievementUnlocked(null, new GameServiceAchievementArgs(name, xp, icon));
		yield return null;
	}
}
