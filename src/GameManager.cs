/*
 * Keeps a single GameManager alive across scene loads. The first instance marks itself
 * DontDestroyOnLoad and, in Init, sets the frame rate and screen sleep, bumps the saved session
 * count, records build version changes, and creates or reparents the app's manager objects under
 * its own transform. Later copies destroy their own GameObject. Saved values (session count, build
 * versions, deactivate time, settings JSON) go through SaveAndLoadProxy by string key. Focus
 * changes store the real time when focus is lost and report the elapsed difference through
 * GameEvents when it returns.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Collections;
using Firebase;
using Firebase.Messaging;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake and returned by Instance, so it stays null until a GameManager
    /// has woken.
    /// </summary>
    private static GameManager _instance;
    private int _deactivateTime;
    public string _lastViewedArea = String.Empty;
    public string _lastPlayedMatch = String.Empty;

    /// <summary>
    /// Holds only a MenuManager this object instantiated itself. OnSceneLoaded re-activates it, so
    /// a MenuManager that already existed is never touched here.
    /// </summary>
    private GameObject _menuManager;

    [HideInInspector]
    public bool releaseBuild;
    [HideInInspector]
    public bool cheatsEnabled;
    [HideInInspector]
    public BuildPlatform buildPlatform;

    /// <summary>
    /// Destroy takes effect at the end of the frame, so a duplicate still runs TryCreateMenuManager
    /// and SetAliasing. TryCreateMenuManager builds nothing while MenuManager.Instance exists.
    /// </summary>
    public void Awake()
    {
        if (!_instance)
        {
            _instance = this;
            // Every manager later parented under this object in AddGameObjects survives scene
            // loads along with it.
            DontDestroyOnLoad(gameObject);
            Init();
        }
        else
        {
            Destroy(transform.gameObject);
        }

        TryCreateMenuManager();
        SetAliasing();
    }

    void SetAliasing()
    {
    }

    private void OnDestroy()
    {
    }

    public static GameManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Runs every frame. Escape, which Unity also reports for the Android back button, is turned
    /// into the game-wide GameEvents.EscapeClicked.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameEvents.EscapeClicked();
        }
    }

    /// <summary>
    /// The setter is private, so only SetSessionCount changes the stored count.
    /// </summary>
    public int SessionCount
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt("SessionCount"); }
        private set { Singleton<SaveAndLoadProxy>.Instance.SaveInt("SessionCount", value); }
    }

    /// <summary>
    /// SetSessionCount must run before HandleBuildVersions. It reads BuildVersion to tell a fresh
    /// install from an existing save, and that difference is gone once HandleBuildVersions stores
    /// the current version.
    /// </summary>
    private void Init()
    {
        Debug.Log("Init GameManager " + Application.version);

        Application.targetFrameRate = 30;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Subscribed once, because Init runs only for the first instance.
        SceneManager.sceneLoaded += OnSceneLoaded;
        
        SetSessionCount();
        HandleBuildVersions();
        AddGameObjects();
    }

    /// <summary>
    /// Plain substring test, so any model string containing iPhone10 counts.
    /// </summary>
    public bool IsIPhoneX()
    {
        return SystemInfo.deviceModel.Contains("iPhone10");
    }

    [Obsolete("Use GameManager.Instance.IsAspectRatio(4, 3)")]
    public bool Is4by3()
    {
        float width = Screen.width;
        float height = Screen.height;
        // The band only passes an exact 4:3 screen. For example, 2048x1536 gives about 1.3333334
        // and passes, while 1024x770 gives about 1.3299 and fails.
        float ratio = width / height;

        return 1.333332f <= ratio && ratio <= 1.333334f;
    }

    /// <summary>
    /// True when width/height is below 16/9 minus margin. With the default 0.01, 4:3 (1.3333)
    /// counts as small, 1920x1080 (1.7778) does not, and 2436x1125 (about 2.165) does not. In
    /// portrait the ratio is below 1, so the result is true.
    /// </summary>
    public bool IsSmallScreen(float margin = 0.01f)
    {
        float width = Screen.width;
        float height = Screen.height;
        float ratio = width / height;

        float ratioMax = 16f / 9f;

        return ratio < (ratioMax - margin);
    }

    /// <summary>
    /// Inclusive band of plus or minus margin around x/y, so IsAspectRatio(16, 9) accepts 1.7678 to
    /// 1.7878. When y is 0 the float target is infinite, the lower bound fails, and the result is
    /// false.
    /// </summary>
    public bool IsAspectRatio(int x, int y, float margin = 0.01f)
    {
        float width = Screen.width;
        float height = Screen.height;
        float ratio = width / height;

        float targetRatio = ((float)x / (float)y);

        return ratio <= targetRatio + margin && ratio >= targetRatio - margin;
    }

    private void TryCreateMenuManager()
    {
        if (MenuManager.Instance == null)
        {
            var instance = Instantiate(Resources.Load("MenuManager")) as GameObject;
            _menuManager = instance;
        }
    }

    /// <summary>
    /// Tests the active scene's name rather than the scene argument. Any active scene other than
    /// StartScreen re-activates the menu manager this object created.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        if (SceneManager.GetActiveScene().name != "StartScreen" && _menuManager != null)
        {
            _menuManager.SetActive(true);
        }


    }

    /// <summary>
    /// On a fresh install (count 0, no stored version) the count becomes 1. A save that has a
    /// stored version but a count of 0 jumps straight to 2. Otherwise the count increments, for
    /// example 5 becomes 6.
    /// </summary>
    private void SetSessionCount()
    {
        var sessionCount = SessionCount;

        if (sessionCount == 0 && !String.IsNullOrEmpty(BuildVersion))
        {
            SessionCount = 2;
        }
        else
        {
            SessionCount++;
        }
    }

    /// <summary>
    /// Parenting each manager under this object makes it inherit DontDestroyOnLoad. Singleton
    /// managers are reached through Instance, and Init is called where needed. Prefab managers are
    /// instantiated from Resources by name. The Init calls run in this order, so a manager that
    /// reads another during Init must come after it.
    /// </summary>
    private void AddGameObjects()
    {
        Debug.Log("POKERWORLD_GOOGLEPLAY");

        GameObject sceneLoaderGameObject = null;

        // The SceneLoader is created only when missing and, unlike the others, is not reparented,
        // so it stays a root object.
        if (SceneLoader.Instance == null)
        {
            sceneLoaderGameObject = Instantiate(Resources.Load("SceneLoader")) as GameObject;
        }

        SessionInfo.Instance.Init();
        SessionInfo.Instance.transform.parent = this.transform;

        GameProgressInfo.Instance.Init();
        GameProgressInfo.Instance.transform.parent = this.transform;

        TimeManager.Instance.transform.parent = this.transform;

        Inventory.Instance.Init();
        // SetParent(t) and the parent setter behave the same here; both keep the world position.
        Inventory.Instance.transform.SetParent(this.transform);

        SafeAreaManager.Instance.transform.parent = this.transform;

        InternetConnection.Instance.Init();
        InternetConnection.Instance.transform.parent = this.transform;

        // The PlayerManager prefab is instantiated before LevelManager.Init below, which reads
        // PlayerManager.Instance.UserInfo.
        GameObject playerInstance = Instantiate(Resources.Load("PlayerManager")) as GameObject;
        playerInstance.transform.parent = this.transform;

        LevelManager.Instance.Init();
        LevelManager.Instance.transform.parent = this.transform;
        
        GameObject shopInstance = Instantiate(Resources.Load("ShopManager")) as GameObject;
        shopInstance.transform.parent = this.transform;

        APIManagerProxy.Instance.Init();
        APIManagerProxy.Instance.transform.parent = this.transform;

        GameObject resourcePoolInstance = Instantiate(Resources.Load("ResourcePool")) as GameObject;
        resourcePoolInstance.transform.parent = this.transform;

        GameObject ficheManagerInstance = Instantiate(Resources.Load("FicheManager")) as GameObject;
        ficheManagerInstance.transform.parent = this.transform;

        GameObject materialLibrary = Instantiate(Resources.Load("MaterialLibrary")) as GameObject;
        materialLibrary.transform.parent = this.transform;

        GameObject languageManager = Instantiate(Resources.Load("LanguageManager")) as GameObject;
        languageManager.transform.parent = this.transform;

        BuddyManager.Instance.Init();
        BuddyManager.Instance.transform.parent = this.transform;

        GameObject notoriousList = Instantiate(Resources.Load("NotoriousList")) as GameObject;
        notoriousList.transform.parent = this.transform;

        GameObject statusSymbolManagerInstance = Instantiate(Resources.Load("StatusSymbolManager")) as GameObject;
        statusSymbolManagerInstance.transform.parent = this.transform;

        GameObject sponsorManagerInstance = Instantiate(Resources.Load("SponsorManager")) as GameObject;
        sponsorManagerInstance.transform.parent = this.transform;

        AdManager.Instance.Init();
        AdManager.Instance.transform.parent = this.transform;

        TournamentManager.Instance.Init();
        TournamentManager.Instance.transform.SetParent(this.transform);

        Statistics.Instance.Init();
        Statistics.Instance.transform.parent = this.transform;

        ButtonTips.Instance.Init();
        ButtonTips.Instance.transform.parent = this.transform;

        DailyChallengeManager.Instance.Init();
        DailyChallengeManager.Instance.transform.parent = this.transform;

        GameObject achievementManagerInstance = Instantiate(Resources.Load("AchievementManager")) as GameObject;
        achievementManagerInstance.transform.parent = this.transform;

        GameObject leaderboardManagerInstance = Instantiate(Resources.Load("LeaderboardManager")) as GameObject;
        leaderboardManagerInstance.transform.parent = this.transform;

        CouponManager.Instance.Init();
        CouponManager.Instance.transform.parent = this.transform;

        GameObject offerManagerInstance = Instantiate(Resources.Load("OfferManager")) as GameObject;
        offerManagerInstance.transform.parent = this.transform;

        GameObject avatarPoolInstance = Instantiate(Resources.Load("AvatarPool")) as GameObject;
        avatarPoolInstance.transform.parent = this.transform;

        ReferralManager.Instance.Init();
        ReferralManager.Instance.transform.parent = this.transform;

        InputManager.Instance.Init();
        InputManager.Instance.transform.parent = this.transform;

        SpinnerManager.Instance.Init();
        SpinnerManager.Instance.transform.parent = this.transform;

        LocalNotificationManager.Instance.Init();
        LocalNotificationManager.Instance.transform.parent = this.transform;

        ScheduledItemManager.Instance.transform.SetParent(this.transform);

        ScheduledOfferManager.Instance.transform.SetParent(this.transform);

        ScheduledDiscountManager.Instance.Init();
        ScheduledDiscountManager.Instance.transform.SetParent(this.transform);

        ObjectivesManager.Instance.transform.SetParent(this.transform);

        ScheduleLocalNotificationsManager.Instance.transform.parent = this.transform;

        PersonalMessageManager.Instance.Init();
        PersonalMessageManager.Instance.transform.parent = this.transform;

        VersionLockManager.Instance.Init();
        VersionLockManager.Instance.transform.parent = this.transform;

        SocialManager.Instance.Init();
        SocialManager.Instance.transform.parent = this.transform;

        ScreenShotManager.Instance.transform.SetParent(this.transform);

        FriendManager.Instance.Init();
        FriendManager.Instance.transform.SetParent(this.transform);

        RequestManager.Instance.transform.SetParent(this.transform);

        // Built in code rather than from a prefab: an empty GameObject given a GameSparksUnity
        // component.
        GameObject gameSparksObject = new GameObject("GameSparks");
        gameSparksObject.AddComponent<GameSparksUnity>();
        gameSparksObject.transform.SetParent(this.transform);

        PrivacyManager.Instance.transform.SetParent(this.transform);

        CrossPromotionManager.Instance.Init();
        CrossPromotionManager.Instance.transform.SetParent(this.transform);

        FriendRequestManager.Instance.Init();
        FriendRequestManager.Instance.transform.SetParent(this.transform);

        CalendarManager.Instance.Init();
        CalendarManager.Instance.transform.SetParent(this.transform);

        ChestManager.Instance.Init();
        ChestManager.Instance.transform.SetParent(this.transform);
    }

    /// <summary>
    /// Raycasts through every raycaster of the current EventSystem at the mouse position and
    /// returns true on any hit. It needs an EventSystem in the scene.
    /// </summary>
    public bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

    /// <summary>
    /// Deletes every saved key, then quits. Application.Quit is ignored in the editor, so the
    /// running session keeps its in-memory state there.
    /// </summary>
    public void ResetSave()
    {
        Debug.Log("ResetSave");
        Singleton<SaveAndLoadProxy>.Instance.DeleteAll();
        Application.Quit();
    }

    /// <summary>
    /// Acts only when the version changes. For example, a stored 1.2 running as 1.3 moves 1.2 to
    /// PreviousBuildVersion and stores 1.3, and later launches of 1.3 return early. On first launch
    /// PreviousBuildVersion receives whatever Load returned for the missing key.
    /// </summary>
    private void HandleBuildVersions()
    {
        if (BuildVersion == Application.version)
            return;

        PreviousBuildVersion = BuildVersion;
        BuildVersion = Application.version;
    }

    public string BuildVersion
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.Load("BuildVersion"); }
        set { Singleton<SaveAndLoadProxy>.Instance.Save("BuildVersion", value); }
    }

    public string PreviousBuildVersion
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.Load("PreviousBuildVersion"); }
        set { Singleton<SaveAndLoadProxy>.Instance.Save("PreviousBuildVersion", value); }
    }

    public string StoreURL
    {
        get { return GameConfig.PLAY_STORE_URL; }
    }

    public string LastViewedArea
    {
        get { return _lastViewedArea; }
        set { _lastViewedArea = value; }
    }

    public string LastPlayedMatch
    {
        get { return _lastPlayedMatch; }
        set { _lastPlayedMatch = value; }
    }

    public bool UserInputLocked
    {
        get { return WorldManager.UserInputLocked; }
    }

    /// <summary>
    /// Saved rather than held in memory, so a resume after the process restarted can still measure
    /// the time away.
    /// </summary>
    private int GameDeactivateTime
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt("GameDeactivateTime"); }
        set { Singleton<SaveAndLoadProxy>.Instance.SaveInt("GameDeactivateTime", value); }
    }

    /// <summary>
    /// Unity also calls this at startup with focus true, so GameActivated runs at launch using the
    /// time saved by an earlier run.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            GameDeactivated();
        }
        else
        {
            GameActivated();
        }
    }

    private void GameActivated()
    {
        var deactivateTime = GameDeactivateTime;

        // RealTime minus Int32.MinValue would overflow int, so this value logs an error and raises
        // no event.
        if (deactivateTime == Int32.MinValue)
        {
            Debug.LogError("DeactivateTime has int.MinValue");
            return;
        }
            
        // Called before RealTime is read below.
        TimeManager.Instance.SetTime();

        // For example, deactivated at 1000 with RealTime now 1600 reports 600, in RealTime's
        // units.
        var maxInactivityTime = TimeManager.Instance.RealTime - deactivateTime;
        GameEvents.GameActivated(maxInactivityTime);
    }

    private void GameDeactivated()
    {
        GameDeactivateTime = TimeManager.Instance.RealTime;
        GameEvents.GameDeactivated();
    }

    /// <summary>
    /// Stores the JSON under SettingsData, then raises SettingsUpdated with the same object.
    /// </summary>
    public void SaveSettings(SettingsData data)
    {
        Singleton<SaveAndLoadProxy>.Instance.Save("SettingsData", JsonUtility.ToJson(data));
        GameEvents.SettingsUpdated(data);
    }

    /// <summary>
    /// A missing or empty save yields a new SettingsData with its field defaults; otherwise
    /// JsonUtility fills one from the stored JSON.
    /// </summary>
    public SettingsData LoadSettings()
    {
        var result = default(SettingsData);
        var savedSettings = Singleton<SaveAndLoadProxy>.Instance.Load("SettingsData");

        result = String.IsNullOrEmpty(savedSettings) ? new SettingsData() : JsonUtility.FromJson<SettingsData>(savedSettings);

        return result;
    }

    /// <summary>
    /// Runs the probe as a coroutine on this object, so the callbacks fire on a later frame, not
    /// during this call.
    /// </summary>
    public void CheckConnection(Action actionFailed, Action actionSuccess)
    {
        StartCoroutine(CheckInternetConnection(actionFailed, actionSuccess));
    }

    IEnumerator CheckInternetConnection(Action actionFailed, Action actionSuccess)
    {
        // Exactly one callback runs. Any request error calls actionFailed, and any response
        // without an error, whatever its content, calls actionSuccess.
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            actionFailed.Invoke();
        }
        else
        {
            actionSuccess.Invoke();
        }
    }

    /// <summary>
    /// Builds a region_map tag for the subject. In the Poker scene it is the spot's cluster id and
    /// 0. In the world scene it is the active cluster and its progress as a percentage, for example
    /// 0.42 becomes 42. Elsewhere it is 0_0.
    /// </summary>
    public void OpenFeedbackEmail()
    {
        int region = 0;
        int map = 0;

        var scene = SceneManager.GetActiveScene();

        if (scene.name == "Poker")
        {
            region = (int)MatchManager.Instance.CurrentSpot.clusterId;
            map = 0;
        }
        else if (SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE)
        {
            var regionId = WorldManager.Instance.GetActiveCluster();
            region = (int)regionId;
            map = (int)(WorldManager.Instance.GetClusterProgress(regionId) * 100);
        }

        var email = GameConfig.SUPPORT_EMAIL;
        var subject = MyEscapeURL("Poker World Feedback v" + Application.version + " | " + SystemInfo.operatingSystem + " | " + SystemInfo.deviceModel + " | " + region + "_" + map);
        var body = MyEscapeURL("Please let us know what we can improve in the game: ");

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
