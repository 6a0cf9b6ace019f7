/*
 * Tracks the player's social login and backend sign-in state by reacting to the results of named
 * API actions. Init subscribes to API, scene, privacy and level-up events, then reports
 * "facebookInit". Its result triggers an authentication check, a login stores the user id and
 * avatar URL and starts backend authentication, and that success requests account details, which
 * are cached and persisted. Accepting the privacy policy grants a one-time chip reward and turns
 * on the backend flag, which fetches friends and friend requests. Declining deletes the player and
 * logs out. Avatars load from a URL, falling back to a base64 PNG kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Account data received from the backend, stored as JSON through JsonUtility under the
/// "UserAccountDetails" key.
/// </summary>
public class UserAccountDetails
{

    public string countryCode;
    public string userId;
}

public class SocialManager : Singleton<SocialManager>
{

    /// <summary>
    /// Keys for the persisted login data. Logout deletes all four.
    /// </summary>
    public static string AVATAR_SAVEKEY = "facebookAvatar";
    public static string USERID_SAVEKEY = "facebookUserID";
    public static string AVATAR_URL_SAVEKEY = "facebookAvatarUrl";
    public static string TOKENSTRING_SAVEKEY = "facebookTokenString";

    /// <summary>
    /// Raised after an avatar sprite is set from a URL or from the saved copy, and again when
    /// logout clears the Facebook avatar.
    /// </summary>
    public static Action OnAvatarLoaded;

    private UserAccountDetails m_UserAccountDetails;
    /// <summary>
    /// The getter loads from storage only when nothing is cached and the key exists, so it can
    /// still return null. The private setter writes each assignment back through SaveAndLoadProxy,
    /// keeping the cache and the stored copy in step.
    /// </summary>
    public UserAccountDetails UserAccountDetails
    {
        get
        {
            if (m_UserAccountDetails == null && Singleton<SaveAndLoadProxy>.Instance.HasKey("UserAccountDetails"))
            {
                var loadValue = Singleton<SaveAndLoadProxy>.Instance.Load("UserAccountDetails");
                m_UserAccountDetails = JsonUtility.FromJson<UserAccountDetails>(loadValue);
            }

            return m_UserAccountDetails;
        }
        private set
        {
            m_UserAccountDetails = value;
            Singleton<SaveAndLoadProxy>.Instance.Save("UserAccountDetails", JsonUtility.ToJson(value));
        }
    }

    // FacebookManager //
    public static Action OnFBLoginRewardComplete;
    public static Action OnFacebookLoginCompleted;
    public static Action OnFacebookAuthenticated;
    public static Action OnBackendAuthenticated;
    public static Action OnGSAuthenticated;
    private string m_FacebookUserName;
    public string GetFacebookUserName { get { return m_FacebookUserName; } }

    public bool HasGameSparksAuthentication { get { return m_HasGameSparksAuthentication; } }

    /// <summary>
    /// The setter raises OnFacebookAuthenticated every time true is assigned, even if the flag was
    /// already true. Assigning false raises nothing.
    /// </summary>
    public bool HasFacebookAuthentication
    {
        get { return m_HasFacebookAuthentication; }
        private set
        {
            m_HasFacebookAuthentication = value;
            if (value && OnFacebookAuthenticated != null)
                OnFacebookAuthenticated();
        }
    }

    private bool m_HasGameSparksAuthentication;
    private bool m_HasFacebookAuthentication;

    private string m_tempAvatarUrl;
    private string m_tempUserId;
    /// <summary>
    /// Set on the first SetGameSparksAuthentication call and never reset, so leaving the start
    /// screen sets the backend flag at most once this way.
    /// </summary>
    private bool m_IsGameSparksAuthenticationSet = false;

    /// <summary>
    /// Login reward in chips, indexed by ClusterID minus one.
    /// </summary>
    int[] _chipsAmountPerCluster = new int[6] { 1000, 6000, 20000, 50000, 100000, 150000 };

    /// <summary>
    /// Subscribes before reporting "facebookInit", so its result can reach OnAPIActionComplete.
    /// Each call adds one subscription per event, and OnDestroy removes one, so this should run
    /// once per instance.
    /// </summary>
    public void Init()
    {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        APIManager.OnAPIActionFail += OnAPIActionFail;

        SceneManager.sceneLoaded += OnSceneLoaded;
        PrivacyManager.OnPolicyAccepted += OnPolicyAccepted;
        PrivacyManager.OnPolicyDeclined += OnPolicyDeclined;

        GameEvents.OnUserLevelUp += OnUserLevelUp;

        Singleton<APIManager>.Instance.ReportAPIAction("facebookInit");
    }

    public override void OnDestroy()
    {
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
        APIManager.OnAPIActionFail -= OnAPIActionFail;

        SceneManager.sceneLoaded -= OnSceneLoaded;
        PrivacyManager.OnPolicyAccepted -= OnPolicyAccepted;
        PrivacyManager.OnPolicyDeclined -= OnPolicyDeclined;

        GameEvents.OnUserLevelUp -= OnUserLevelUp;
    }

    /// <summary>
    /// Dispatches on the action name. Names not listed are ignored.
    /// </summary>
    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        switch (actionName)
        {
            case "facebookInit":

                // When the current avatar is already the Facebook one, the loaded sprite also
                // replaces the user avatar.
                bool defaultAvatar = PlayerManager.Instance.UserInfo.AvatarName == PlayerManager.FACEBOOK_AVATAR_NAME;
                m_tempAvatarUrl = Singleton<SaveAndLoadProxy>.Instance.Load(SocialManager.AVATAR_URL_SAVEKEY);
                // The avatar is only restored when PrivacyManager allows the backend for the
                // current account details, which may still be null here.
                if (Singleton<PrivacyManager>.Instance.BackendAllowed(UserAccountDetails))
                {
                    if (!string.IsNullOrEmpty(m_tempAvatarUrl))
                        StartCoroutine(LoadAvatar(m_tempAvatarUrl, defaultAvatar, true));
                    else
                        LoadAvatarFromSave(defaultAvatar, true);
                }

                Singleton<APIManager>.Instance.ReportAPIAction("facebookCheckAuthentication");

                break;
            case "facebookLogin":
                // Arguments are expected in this order: user id, avatar URL, token.
                m_tempUserId = args[0] as string;
                m_tempAvatarUrl = args[1] as string;
                string token = args[2] as string;
                Singleton<SaveAndLoadProxy>.Instance.Save(USERID_SAVEKEY, m_tempUserId);
                Singleton<SaveAndLoadProxy>.Instance.Save(AVATAR_URL_SAVEKEY, m_tempAvatarUrl);

                // The authentication check is reported before the backend login request is sent.
                Singleton<APIManager>.Instance.ReportAPIAction("facebookCheckAuthentication");

                BackendLogin();

                break;
            case "facebookCheckAuthentication":
                // With no arguments the flag keeps its value. OnGSAuthenticated still fires only
                // if all three conditions of HasAuthentication hold.
                if (args.Length > 0)
                    HasFacebookAuthentication = (bool)args[0];

                SendGSAuthenticatedEvent();

                break;
            // A successful backend authentication chains straight into the account details
            // request.
            case "backendAuthenticate":
                Singleton<RequestManager>.Instance.SendAccountDetailsRequest("backendAccountDetails", true);
                break;
            case "backendAccountDetails":
                OnReceivingAccountDetails((UserAccountDetails)args[0]);
                break;
            case "backendDeletePlayer":
                Logout();
                break;
            case "facebookLogout":
                // Cleanup runs only when a Facebook avatar is set; otherwise this action changes
                // nothing. Listeners are told the avatar is gone and then see empty friend lists
                // before ClearAllData runs.
                if (PlayerManager.Instance.FacebookAvatar != null)
                {
                    PlayerManager.Instance.FacebookAvatar = null;
                    if (OnAvatarLoaded != null)
                        OnAvatarLoaded();
                    PlayerManager.Instance.SetAvatarAfterLogout();

                    Singleton<FriendManager>.Instance.GetPlayerFriendsList = new List<PlayerItem>();
                    Singleton<FriendManager>.Instance.GetSpotFriendList = new Dictionary<string, List<PlayerItem>>();

                    if (FriendManager.OnFriendsLoaded != null)
                        FriendManager.OnFriendsLoaded();

                    if (Singleton<FriendManager>.Instance != null)
                        Singleton<FriendManager>.Instance.ClearAllData();

                    /// Checking if the player has solved the authent problem by re-authenticating on the facebook servers
                    StartCoroutine(CheckAuthenticationDelayed());
                }
                break;
        }
    }

    /// <summary>
    /// Waits a quarter second, then asks again whether the Facebook session is authenticated.
    /// </summary>
    IEnumerator CheckAuthenticationDelayed()
    {
        yield return new WaitForSeconds(.25f);
        Singleton<APIManager>.Instance.ReportAPIAction("facebookCheckAuthentication");
        StopCoroutine(CheckAuthenticationDelayed());
    }

    /// <summary>
    /// Persists the details through the property setter before PrivacyManager checks whether
    /// consent must be asked for them.
    /// </summary>
    private void OnReceivingAccountDetails(UserAccountDetails uad)
    {
        UserAccountDetails = uad;
        Singleton<PrivacyManager>.Instance.CheckSaveDataIfConsentIsNeeded(uad);
    }

    public void RequestDeletePlayer()
    {
        Singleton<RequestManager>.Instance.SendDeletePlayerRequest("backendDeletePlayer");
    }

    /// <summary>
    /// A failed "facebookInit" still restores the avatar, as on success, but requests no
    /// authentication check. Other failures are only logged.
    /// </summary>
    void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        switch (actionName)
        {
            case "facebookInit":
                bool defaultAvatar = PlayerManager.Instance.UserInfo.AvatarName == PlayerManager.FACEBOOK_AVATAR_NAME;
                var tempAvatarUrl = Singleton<SaveAndLoadProxy>.Instance.Load(SocialManager.AVATAR_URL_SAVEKEY);
                if (Singleton<PrivacyManager>.Instance.BackendAllowed(UserAccountDetails))
                {
                    if (!string.IsNullOrEmpty(tempAvatarUrl))
                        StartCoroutine(LoadAvatar(tempAvatarUrl, defaultAvatar, true));
                    else
                        LoadAvatarFromSave(defaultAvatar, true);
                }
                break;
            case "facebookLogin":
                Debug.LogError("ERROR OnAPIActionFail : " + actionName);
                break;
            case "backendAuthenticate":
                Debug.LogError("ERROR OnAPIActionFail : " + actionName);
                break;
            case "backendAccountDetails":
                Debug.LogError("ERROR OnAPIActionFail : " + actionName);
                break;
            case "backendDeletePlayer":
                Debug.LogError("ERROR OnAPIActionFail : " + actionName);
                break;
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // On the world scene, the friend list is refreshed. Backend login is retried when a user
        // id is saved, Facebook is authenticated and the backend flag is still false.
        if (scene.name == SceneNames.WORLD_SCENE)
        {
            Singleton<FriendManager>.Instance.BackendGetSocialFriendlist(false);

            if (Singleton<SaveAndLoadProxy>.Instance.HasKey(USERID_SAVEKEY) && m_HasFacebookAuthentication && !m_HasGameSparksAuthentication)
                BackendLogin();
        }

        // After the start screen, the backend flag is set once with firstConnection false, which
        // can raise OnGSAuthenticated right away.
        if (SceneLoader.Instance.PreviousSceneName == "StartScreen")
        {
            if (m_HasFacebookAuthentication && !m_IsGameSparksAuthenticationSet)
            {
                SetGameSparksAuthentication(true, false);
            }

            // The friend code is fetched only when it is still empty and account details are
            // known, since its request needs their userId.
            if (HasAuthentication() && Singleton<FriendRequestManager>.Instance.PlayerFriendCode == string.Empty && UserAccountDetails != null)
            {
                Singleton<FriendRequestManager>.Instance.BackendGetFriendCode(UserAccountDetails.userId);
            }
        }
    }

    /// <summary>
    /// The saved avatar is loaded as the user avatar. With calledFromInit false, a failed load
    /// keeps the current avatar instead of resetting it to the default. The reward runs before
    /// OnFacebookLoginCompleted, so listeners see the updated chips.
    /// </summary>
    private void OnPolicyAccepted()
    {
        m_tempUserId = Singleton<SaveAndLoadProxy>.Instance.Load(SocialManager.USERID_SAVEKEY);
        m_tempAvatarUrl = Singleton<SaveAndLoadProxy>.Instance.Load(SocialManager.AVATAR_URL_SAVEKEY);

        if (!string.IsNullOrEmpty(m_tempAvatarUrl))
            StartCoroutine(LoadAvatar(m_tempAvatarUrl, true, false));

        GiveReward();
        if (OnFacebookLoginCompleted != null)
            OnFacebookLoginCompleted();

        Singleton<LocalNotificationManager>.Instance.GetNotificationToken();
        // firstConnection true keeps OnGSAuthenticated from firing inside this call.
        SetGameSparksAuthentication(true, true);
    }

    /// <summary>
    /// The backend delete is requested before the local flag and saved keys are cleared.
    /// </summary>
    private void OnPolicyDeclined()
    {
        RequestDeletePlayer();
        SetGameSparksAuthentication(false);
        Logout();
    }

    private void OnUserLevelUp(int level)
    {
        // We want to udapte the score on the leaderboard
        Singleton<FriendManager>.Instance.ForceUpdateLeaderboard = true;
        // Forced so the new level reaches the backend and the leaderboard.
        BackendSavePlayer(true);
    }

    /// <summary>
    /// False only records the flags. True saves the player, requests the friend list, up to 50
    /// received and 50 issued friend requests, the declined requests and, when account details
    /// exist, the friend code.
    /// </summary>
    public void SetGameSparksAuthentication(bool value, bool firstConnection = true)
    {
        m_IsGameSparksAuthenticationSet = true;
        m_HasGameSparksAuthentication = value;

        if (value)
        {
            BackendSavePlayer();

            // We want to get the players friends from the backend
            Singleton<FriendManager>.Instance.BackendGetSocialFriendlist(false);

            // We want to get the players friendrequestslist from the backend
            Singleton<FriendRequestManager>.Instance.BackendGetFriendRequests(false, 50, "FRIEND_REQUEST", FriendRequestState.RECEIVED);
            Singleton<FriendRequestManager>.Instance.BackendGetFriendRequests(false, 50, "FRIEND_REQUEST", FriendRequestState.ISSUED);
            Singleton<FriendRequestManager>.Instance.BackendGetDeclinedFriendRequests();

            if (!firstConnection)
                SendGSAuthenticatedEvent();

            if (UserAccountDetails != null)
            {
                // We want to get the players FriendCode from the backend
                Singleton<FriendRequestManager>.Instance.BackendGetFriendCode(UserAccountDetails.userId);
            }
        }
    }

    /// <summary>
    /// True only when the backend flag, the Facebook flag and PrivacyManager's permission for the
    /// current account details all hold.
    /// </summary>
    public bool HasAuthentication()
    {
        if (m_HasGameSparksAuthentication && m_HasFacebookAuthentication && Singleton<PrivacyManager>.Instance.BackendAllowed(UserAccountDetails))
        {
            return true;
        }

        return false;
    }

    public void BackendSavePlayer(bool forced = false)
    {
        Singleton<RequestManager>.Instance.SendRequest("backendSaveProfile", forced);
    }

    /// <summary>
    /// One callback shows the no-connection message and the other reports "facebookLogin".
    /// CheckConnection decides which one runs.
    /// </summary>
    public void FacebookLogin()
    {
        InternetConnection.Instance.CheckConnection(
            () => MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("NO_INTERNET_CONNECTION").ToUpper(), LanguageManager.GetText("NO_INTERNET_CONNECTION_MESSAGE")),
            () => Singleton<APIManager>.Instance.ReportAPIAction("facebookLogin")
        );
    }

    public void BackendLogin()
    {
        InternetConnection.Instance.CheckConnection(
            () => MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("NO_INTERNET_CONNECTION").ToUpper(), LanguageManager.GetText("NO_INTERNET_CONNECTION_MESSAGE")),
            () => Singleton<RequestManager>.Instance.SendAuthenticationRequest("backendAuthenticate", Singleton<SaveAndLoadProxy>.Instance.Load(SocialManager.TOKENSTRING_SAVEKEY))
        );
    }

    /// <summary>
    /// Clears the saved login data. The "facebookLogout" result then drops the avatar and friend
    /// data in OnAPIActionComplete.
    /// </summary>
    public void Logout()
    {
        Singleton<SaveAndLoadProxy>.Instance.Delete(USERID_SAVEKEY);
        Singleton<SaveAndLoadProxy>.Instance.Delete(AVATAR_URL_SAVEKEY);
        Singleton<SaveAndLoadProxy>.Instance.Delete(TOKENSTRING_SAVEKEY);
        Singleton<SaveAndLoadProxy>.Instance.Delete(AVATAR_SAVEKEY);

        Singleton<APIManager>.Instance.ReportAPIAction("facebookLogout");
    }

    /// <summary>
    /// ClusterID must be 1 to 6. For example, ClusterID 3 gives index 2, which pays 20000 chips.
    /// Values outside that range throw IndexOutOfRangeException.
    /// </summary>
    public int GetFacebookLoginRewardAmount()
    {
        int index = ((int)Singleton<GameProgressInfo>.Instance.ClusterID) - 1;
        return _chipsAmountPerCluster[index];
    }

    private void GiveReward()
    {
        // The marker key is saved before the chips are granted, so every later call, even after
        // logout, pays nothing.
        if (!Singleton<SaveAndLoadProxy>.Instance.HasKey("saveKeyReferFriend"))
        {
            Singleton<SaveAndLoadProxy>.Instance.Save("saveKeyReferFriend", "rewarded");

            int chipsAmount = GetFacebookLoginRewardAmount();
            Debug.Log("^^^^^^^ OnFBLoginRewardComplete");

            PlayerManager.Instance.UserChips += chipsAmount;
            GameEvents.FreeChipsEarned(chipsAmount);
            GameEvents.Source(SourceType.FREE_FB_LOGIN, ShopProductCurrencyType.CHIPS, chipsAmount);

            // The particle amount is read again through the singleton and matches chipsAmount.
            MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, Singleton<SocialManager>.Instance.GetFacebookLoginRewardAmount(), .5f, null, true);

            if (OnFBLoginRewardComplete != null)
                OnFBLoginRewardComplete();
        }
    }

    void SendGSAuthenticatedEvent()
    {
        if (HasAuthentication() && OnGSAuthenticated != null)
            OnGSAuthenticated();
    }

    private void LoadAvatarFromSave(bool setUserAvatar, bool calledFromInit)
    {
        // Reads the base64 PNG straight from PlayerPrefs, where LoadAvatar writes it.
        string profileImage = PlayerPrefs.GetString(AVATAR_SAVEKEY);
        if (!string.IsNullOrEmpty(profileImage))
        {
            byte[] b = Convert.FromBase64String(profileImage);
            // LoadImage resizes the texture to the decoded image, so 200x200 is only a starting
            // size.
            Texture2D text = new Texture2D(200, 200);
            text.LoadImage(b);
            text.Apply();
            SetAvatar(Sprite.Create(text, new Rect(0.0f, 0.0f, text.width, text.height), new Vector2(0, 0)), setUserAvatar);
            if (OnAvatarLoaded != null)
                OnAvatarLoaded();
        }
        else if (calledFromInit)
        {
            PlayerManager.Instance.SetDefaultAvatar();
        }
    }

    /// <summary>
    /// Downloads the image at the URL. On success it sets the sprite and caches it as a base64 PNG
    /// for LoadAvatarFromSave. An empty URL or a failed request falls back to the saved copy.
    /// </summary>
    private IEnumerator LoadAvatar(string url, bool setUserAvatar, bool calledFromInit)
    {
        if (string.IsNullOrEmpty(url))
        {
            LoadAvatarFromSave(setUserAvatar, calledFromInit);
            yield break;
        }

        WWW request = new WWW(url);
        yield return request;

        if (string.IsNullOrEmpty(request.error))
        {
            Texture2D fetchedTexture = request.texture;
            Sprite temp = Sprite.Create(fetchedTexture, new Rect(0.0f, 0.0f, fetchedTexture.width, fetchedTexture.height), new Vector2(0, 0));
            SetAvatar(temp, setUserAvatar);
            byte[] thumbnailBytes = temp.texture.EncodeToPNG();
            string profileImage = Convert.ToBase64String(thumbnailBytes);
            PlayerPrefs.SetString(AVATAR_SAVEKEY, profileImage);

            if (OnAvatarLoaded != null)
                OnAvatarLoaded();
        }
        else
        {
            LoadAvatarFromSave(setUserAvatar, calledFromInit);
        }
    }

    private void SetAvatar(Sprite avatar, bool setUserAvatar)
    {
        // The Facebook avatar name is what the "facebookInit" handling compares against to decide
        // whether the user avatar follows the Facebook one.
        avatar.name = PlayerManager.FACEBOOK_AVATAR_NAME;
        if (setUserAvatar)
            PlayerManager.Instance.UserAvatar = avatar;
        PlayerManager.Instance.FacebookAvatar = avatar;
    }
}
