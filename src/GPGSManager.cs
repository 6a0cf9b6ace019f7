using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;

public class GPGSManager : MonoBehaviour {

    #region Singleton
    public static GPGSManager instance;
    void Awake() {
        if (instance == null) {
            instance = this;
        }
        else {
            // Destroy(this) removes only this component, not its GameObject, and Init still runs
            // below for the duplicate, so the platform is activated again and SignedIn can fire
            // twice.
            Destroy(this);
        }
        Init();
    }
    #endregion
    #region Actions
    /// <summary>
    /// When the user successfully signed in
    /// </summary>
    public static event EventHandler SignedIn = delegate { };
    /// <summary>
    /// Both events start with an empty delegate so they can be raised without a null check even
    /// when nobody has subscribed.
    /// </summary>
    public static event EventHandler SignedOut = delegate { };
    #endregion
    /// <summary>
    /// Initialize PlayGames Client
    /// </summary>
    void Init() {
        // Activate must run before PlayGamesPlatform.Instance is used, since every other method
        // here reads localUser from that instance.
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        //if user is still signed in, initialize it
        if (PlayGamesPlatform.Instance.localUser.authenticated) {
            // Raised from Awake, so only listeners subscribed before this component wakes will
            // hear about a session that is still authenticated.
            SignedIn(this, null);
        }
    }

    #region Public Methods
    /// <summary>
    /// If the user had signed in to the game before and should be signed in automatically - check it here.
    /// </summary>
    internal void CheckForAutoSignIn() {
        // The saved "GPGS" flag defaults to 1, so a fresh install tries to sign in; it only
        // becomes 0 after an explicit SignOut.
        if (IsPlayServicesAvailable() && SaveAndLoadProxy.Instance.LoadInt("GPGS", 1) == 1) {
            //proceed with signin process
            SignIn();
        }
        else if (SaveAndLoadProxy.Instance.LoadInt("GPGS", 1) == 1) {
            // Sign-in is attempted on the flag alone even when the availability check fails, so
            // the check only changes which branch runs.
            SignIn();
        }
    }
    /// <summary>
    /// If the player has the latest Google Play services installed or if he must update his version.
    /// </summary>
    /// <returns></returns>
    bool IsPlayServicesAvailable() {
        // Asks the Android GoogleApiAvailability singleton directly through JNI; this only works
        // on an Android device with the Play services classes present.
        AndroidJavaClass googleApiAvailabilityClass = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
        AndroidJavaObject googleApiAvailability = googleApiAvailabilityClass.CallStatic<AndroidJavaObject>("getInstance");

        AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");

        int result = googleApiAvailability.Call<int>("isGooglePlayServicesAvailable", activity);

        Debug.Log("[Play Service] Status: " + result);

        // Only a status code of 0 counts as available; every other status code makes this return
        // false.
        if (result == 0)
            return true;
        else
            return false;
    }
    /// <summary>
    /// Toggle SignIn or SignOut
    /// </summary>
    internal void ToggleSignInOut() {
        // The else-if repeats the opposite condition, so exactly one of SignIn or SignOut runs for
        // each call.
        if (!PlayGamesPlatform.Instance.localUser.authenticated) {
            SignIn();
        }
        else if (PlayGamesPlatform.Instance.localUser.authenticated) {
            SignOut();
        }
    }
    /// <summary>
    /// On User SignIn
    /// </summary>
    internal void SignIn() {
        if (PlayGamesPlatform.Instance.localUser.authenticated == false) {
            PlayGamesPlatform.Instance.localUser.Authenticate(success => {
                if (success) {
                    // The remembered choice is written only on success, so a cancelled or failed
                    // sign-in leaves the previous flag unchanged.
                    SaveAndLoadProxy.Instance.SaveInt("GPGS", 1);
                    SignedIn(this, null);
                }
            });
        }
    }
    /// <summary>
    /// On User SignOut
    /// </summary>
    internal void SignOut() {
        if (PlayGamesPlatform.Instance.localUser.authenticated == true) {
            PlayGamesPlatform.Instance.SignOut();
            // Writing 0 here is what stops CheckForAutoSignIn from signing in on later launches.
            SaveAndLoadProxy.Instance.SaveInt("GPGS", 0);
            SignedOut(this, null);
        }
    }
    /// <summary>
    /// Show the leaderboard (if a user is signed in)
    /// </summary>
    internal void ShowLeaderboard() {
        if (PlayGamesPlatform.Instance.localUser.authenticated) {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else {
            // Asking for the leaderboard while signed out starts sign-in instead, and the board is
            // not shown afterwards.
            SignIn();
        }
    }
    /// <summary>
    /// Submit a score to a leaderboard (if a user is signed in)
    /// </summary>
    internal void SubmitToLeaderboard(int score, string leaderboard) {
        if (PlayGamesPlatform.Instance.localUser.authenticated) {
            // Scores are dropped when signed out and the result of the report is ignored, so a
            // failed submit is not retried.
            PlayGamesPlatform.Instance.ReportScore(score, leaderboard, success => { });
        }
    }
    /// <summary>
    /// Show Achievements screen (if a user is signed in)
    /// </summary>
    internal void ShowAchievements() {
        if (PlayGamesPlatform.Instance.localUser.authenticated) {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
            Debug.Log("[GPGS] Showing Achievements");
        }
        else {
            Debug.Log("[GPGS] User is not signed in -> AchievementsUI stays hidden");
            SignIn();
        }
    }
    /// <summary>
    /// Unlock an Achievement
    /// </summary>
    internal void UnlockAchievement(string id) {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
            return;
        Achievement achievement = PlayGamesPlatform.Instance.GetAchievement(id);

        // The same achievement is read twice here; steps is only logged.
        float steps = PlayGamesPlatform.Instance.GetAchievement(id).CurrentSteps;
        Debug.Log(steps);
        if (!achievement.IsUnlocked) {
            // Reports 100 percent progress, which unlocks a standard achievement in one call.
            PlayGamesPlatform.Instance.ReportProgress(id, 100.0d, (bool success) => {
                if (success) {
                    Debug.Log("[GPGS] Successfully unlocked achievement '" + achievement.Name + "'");
                    GameServicesManager.instance.AchievementUnlockSuccess(id);
                }
                else {
                    Debug.Log("[GPGS] Failed to unlock achievement");
                }
            });
        }
    }
    /// <summary>
    /// Increment an Achievement
    /// </summary>
    internal void IncrementAchievement(string id, int steps) {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
            return;
        Achievement achievement = PlayGamesPlatform.Instance.GetAchievement(id);

        // The request is skipped only when the achievement is already unlocked and its steps have
        // reached the total.
        if (achievement.CurrentSteps < achievement.TotalSteps || !achievement.IsUnlocked) {
            Debug.Log("[GPGS] Incrementing: " + achievement.Name + "...");
            PlayGamesPlatform.Instance.IncrementAchievement(id, steps, (bool success) => {
                if (success) {
                    // Re-reads the achievement after the increment so the unlock check below uses
                    // the updated step count instead of the earlier copy.
                    achievement = PlayGamesPlatform.Instance.GetAchievement(id);
                    // CurrentSteps is a raw step count, so the "%" in this log is a percentage
                    // only when the total is 100.
                    Debug.Log("[GPGS] Successfully incremented achievement '" + achievement.Name + "' -> Current Progress " + achievement.CurrentSteps + "%");
                    if (achievement.IsUnlocked || achievement.CurrentSteps == achievement.TotalSteps) {
                        Debug.Log("[GPGS] Successfully unlocked achievement '" + achievement.Name + "'");
                        GameServicesManager.instance.AchievementUnlockSuccess(id);
                    }
                }
                else {
                    Debug.Log("[GPGS] Failed to increment achievement");
                }
            });
        }
    }
    #endregion
}
