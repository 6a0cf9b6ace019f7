/*
 * Forwards game, purchase, social and install-attribution events to the DeltaDNA analytics SDK,
 * and answers A/B-test requests through its engagement API. Start reports readiness to APIManager,
 * sets up and starts the SDK, then subscribes handlers to static game events. Each handler builds
 * a GameEvent, usually appends the shared session and player values from AddDefaultParameters, and
 * records it. ReportAction sends an "abTest" request to HandleABTest, whose engagement callback
 * reports success or failure back to APIManager. Some handlers keep state in SaveAndLoadProxy:
 * per-spot tournament attempt counters, a once-only attribution flag and the last objective state
 * sent.
 */
using DeltaDNA;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class DeltaDNAAPIProxy : IAPIProxy
{
    public const string ENVIRONMENT_KEY_DEV = "YOUR_DEV_ENVIRONMENT_KEY";

    public const string ENVIRONMENT_KEY_LIVE = "YOUR_LIVE_ENVIRONMENT_KEY";

    /// <summary>
    /// Collect endpoint passed to the SDK configuration in Start, next to the engage endpoint
    /// below.
    /// </summary>
    public const string COLLECT_URL = "https://collectYOUR_ACCOUNT_ID.deltadna.net/collect/api";

    public const string ENGAGE_URL = "https://engageYOUR_ACCOUNT_ID.deltadna.net";

    /// <summary>
    /// Plain backing store for instanceId; nothing in this class reads or changes it apart from
    /// that property.
    /// </summary>
    private int _instanceId;

    /// <summary>
    /// Action names this proxy handles. ReportAction acts only on "abTest", so an entry added here
    /// also needs a branch there.
    /// </summary>
    private List<string> _interestedActions = new List<string>
    {
        "abTest"
    };

    /// <summary>
    /// Shared event name for the four Facebook share handlers. They differ only in the value they
    /// put under facebookParamKey.
    /// </summary>
    private string facebookEvent = "facebookShare";

    private string facebookParamKey = "facebookShareState";

    public List<string> interestedActions
    {
        get
        {
            return this._interestedActions;
        }
    }

    public int instanceId
    {
        get
        {
            return this._instanceId;
        }
        set
        {
            this._instanceId = value;
        }
    }

    /// <summary>
    /// Picks the live key for release builds and the dev key otherwise. Start makes the same choice
    /// through the environmentKey index it passes to the SDK.
    /// </summary>
    public string EnvironmentKey
    {
        get
        {
            if (GameManager.Instance.releaseBuild)
            {
                return ENVIRONMENT_KEY_LIVE;
            }
            return ENVIRONMENT_KEY_DEV;
        }
    }

    /// <summary>
    /// Only "abTest" with at least one argument does anything; a null name, any other name or an
    /// empty args array returns silently. args[0] is cast to string and used as the decision point,
    /// so a non-string first argument throws InvalidCastException.
    /// </summary>
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        string action;
        if ((action = actionName) != null)
        {
            if (action == "abTest")
            {
                if (args.Length > 0)
                {
                    this.HandleABTest((string)args[0]);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Readiness goes to APIManager before the SDK is set up. The client version and platform are
    /// set on DDNA.Instance before StartSDK, and push registration runs before the SDK starts.
    /// </summary>
    public void Start()
    {
        APIManager.Instance.APIReady(this, true, string.Empty, new object[0]);
        if (GameManager.Instance.releaseBuild)
        {
            DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.ERROR);
        }
        else
        {
            DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.DEBUG);
        }
        // Passes environmentKey as an index, 1 for release builds and 0 otherwise, which selects
        // between the live and dev keys given in the same Configuration.
        DDNA.Instance.ClientVersion = Application.version;
        DDNA.Instance.Platform = this.GetPlatform();
        this.HandleNotifications();
        DDNA.Instance.StartSDK(new Configuration
        {
            environmentKeyDev = ENVIRONMENT_KEY_DEV,
            environmentKeyLive = ENVIRONMENT_KEY_LIVE,
            environmentKey = GameManager.Instance.releaseBuild ? 1 : 0,
            clientVersion = Application.version,
            collectUrl = COLLECT_URL,
            engageUrl = ENGAGE_URL,
            useApplicationVersion = true
        });
        // Subscribes handlers only after the SDK has started, so game events raised before this
        // point are not recorded.
        this.HandleListeners(true);
    }

    /// <summary>
    /// Adds the listed handlers when add is true, and removes the same list when it is false. The
    /// removal branch builds new delegates, and C# matches them by target and method, so each one
    /// cancels its subscription. Any new subscription needs a matching line in both branches;
    /// removing one that is no longer attached, such as OnFriendsLoaded after it unsubscribes
    /// itself, does nothing.
    /// </summary>
    private void HandleListeners(bool add)
    {
        if (add)
        {
            SteamInAppAPIProxy.OnTransactionCompleted += new SteamInAppAPIProxy.TransactionCompletedDelegate(this.Steam_OnTransactionCompleted);
            UnityInAppAPIProxy.OnTransactionCompleted += new UnityInAppAPIProxy.TransactionCompletedDelegate(this.OnTransactionCompleted);
            FacebookInAppApiProxy.OnTransactionCompleted += new FacebookInAppApiProxy.TransactionCompletedDelegate(this.Facebook_OnTransactionCompleted);
            GameEvents.OnSink += new GameEvents.SinkDelegate(this.OnSink);
            GameEvents.OnSource += new GameEvents.SourceDelegate(this.OnSource);
            GameEvents.OnBlackjackEndRound += new Action<List<int>>(this.OnBlackjackEndRound);
            GameEvents.OnTournamentStart += new Action<MatchInfo>(this.OnMatchStarted);
            GameEvents.OnTournamentFinished += new Action<MatchInfo, int, int>(this.OnMatchEnded);
            GameEvents.OnChestOpened += new Action<IxdeTo.PokerWorld.Chests.Chest, string>(this.OnChestOpened);
            GameEvents.OnLogError += new Action<string>(this.OnLogError);
            CalendarEvents.OnCalendarCompleted += new Action<IxdeTo.PokerWorld.Chests.Chest>(this.OnCalendarCompleted);
            CalendarEvents.OnCalendarDayObjectiveCompleted += new Action<CalendarDay>(this.OnCalendarDayObjectiveCompleted);
            CalendarEvents.OnCalendarDayClaimed += new Action<CalendarDay>(this.OnCalendarDayClaimed);
            BlackjackEventHandler.BankruptEvent += new Action(this.OnBlackjackBankrupt);
            SessionInfo.OnSessionCountChanged += new SessionInfo.SessionCountChanged(this.OnSessionCountChanged);
            GameProgressInfo.OnGameProgressChanged += new GameProgressInfo.ProgressChanged(this.OnGameProgressChanged);
            OfferManager.OnOfferActivated += new Action<OfferData>(this.OnOfferActivated);
            SocialManager.OnFBLoginRewardComplete += new Action(this.OnFBLoginRewardComplete);
            HUD.OnFBShareMenuOpened += new Action(this.OnFBShareMenuOpened);
            ScreenShotManager.OnFBShareClicked += new Action<bool>(this.OnFBShareClicked);
            ScreenShotManager.OnFBShareLogin += new Action(this.OnFBShareLogin);
            ScreenShotManager.OnFBShareUploaded += new Action(this.OnFBShareUploaded);
            AppsFlyerTrackerCallbacks.OnReceiveConversionData += new Action<string>(this.DidReceiveConversionData);
            AppsFlyerTrackerCallbacks.OnReceiveConversionDataWithError += new Action<string>(this.DidReceiveConversionDataWithError);
            GameEvents.OnGameActionDone += new Action<string>(this.OnGameActionDone);
            GameEvents.OnButtonClicked += new Action<string>(this.OnButtonClicked);
            FriendManager.OnFriendsLoaded += new Action(this.OnFriendsLoaded);
            ObjectivesManager.OnObjectiveStatisticsSaved += new Action<string, ObjectiveData>(this.OnObjectiveStatisticsSaved);
            GameEvents.OnOutOfObjectives += new Action(this.OnOutOfObjectives);
            IxdeTo.PokerWorld.Slots.Events.OnUserBankrupt += new Action(this.OnSlotBankrupt);
            return;
        }
        SteamInAppAPIProxy.OnTransactionCompleted -= new SteamInAppAPIProxy.TransactionCompletedDelegate(this.Steam_OnTransactionCompleted);
        UnityInAppAPIProxy.OnTransactionCompleted -= new UnityInAppAPIProxy.TransactionCompletedDelegate(this.OnTransactionCompleted);
        FacebookInAppApiProxy.OnTransactionCompleted -= new FacebookInAppApiProxy.TransactionCompletedDelegate(this.Facebook_OnTransactionCompleted);
        GameEvents.OnSink -= new GameEvents.SinkDelegate(this.OnSink);
        GameEvents.OnSource -= new GameEvents.SourceDelegate(this.OnSource);
        GameEvents.OnBlackjackEndRound -= new Action<List<int>>(this.OnBlackjackEndRound);
        GameEvents.OnTournamentStart -= new Action<MatchInfo>(this.OnMatchStarted);
        GameEvents.OnTournamentFinished -= new Action<MatchInfo, int, int>(this.OnMatchEnded);
        GameEvents.OnChestOpened -= new Action<IxdeTo.PokerWorld.Chests.Chest, string>(this.OnChestOpened);
        GameEvents.OnLogError -= new Action<string>(this.OnLogError);
        CalendarEvents.OnCalendarCompleted -= new Action<IxdeTo.PokerWorld.Chests.Chest>(this.OnCalendarCompleted);
        CalendarEvents.OnCalendarDayObjectiveCompleted -= new Action<CalendarDay>(this.OnCalendarDayObjectiveCompleted);
        CalendarEvents.OnCalendarDayClaimed -= new Action<CalendarDay>(this.OnCalendarDayClaimed);
        BlackjackEventHandler.BankruptEvent -= new Action(this.OnBlackjackBankrupt);
        SessionInfo.OnSessionCountChanged -= new SessionInfo.SessionCountChanged(this.OnSessionCountChanged);
        GameProgressInfo.OnGameProgressChanged -= new GameProgressInfo.ProgressChanged(this.OnGameProgressChanged);
        OfferManager.OnOfferActivated -= new Action<OfferData>(this.OnOfferActivated);
        SocialManager.OnFBLoginRewardComplete -= new Action(this.OnFBLoginRewardComplete);
        HUD.OnFBShareMenuOpened -= new Action(this.OnFBShareMenuOpened);
        ScreenShotManager.OnFBShareClicked -= new Action<bool>(this.OnFBShareClicked);
        ScreenShotManager.OnFBShareLogin -= new Action(this.OnFBShareLogin);
        ScreenShotManager.OnFBShareUploaded -= new Action(this.OnFBShareUploaded);
        AppsFlyerTrackerCallbacks.OnReceiveConversionData -= new Action<string>(this.DidReceiveConversionData);
        AppsFlyerTrackerCallbacks.OnReceiveConversionDataWithError -= new Action<string>(this.DidReceiveConversionDataWithError);
        GameEvents.OnGameActionDone -= new Action<string>(this.OnGameActionDone);
        GameEvents.OnButtonClicked -= new Action<string>(this.OnButtonClicked);
        FriendManager.OnFriendsLoaded -= new Action(this.OnFriendsLoaded);
        ObjectivesManager.OnObjectiveStatisticsSaved -= new Action<string, ObjectiveData>(this.OnObjectiveStatisticsSaved);
        GameEvents.OnOutOfObjectives -= new Action(this.OnOutOfObjectives);
        IxdeTo.PokerWorld.Slots.Events.OnUserBankrupt -= new Action(this.OnSlotBankrupt);
    }

    /// <summary>
    /// Attaches empty handlers to the SDK's iOS and Android push callbacks, then asks each platform
    /// to register for push notifications.
    /// </summary>
    private void HandleNotifications()
    {
        DDNA.Instance.IosNotifications.OnDidRegisterForPushNotifications += delegate(string n)
        {
        };
        DDNA.Instance.IosNotifications.OnDidReceivePushNotification += delegate(string n)
        {
        };
        DDNA.Instance.IosNotifications.OnDidLaunchWithPushNotification += delegate(string n)
        {
        };
        DDNA.Instance.IosNotifications.RegisterForPushNotifications();
        DDNA.Instance.AndroidNotifications.OnDidRegisterForPushNotifications += delegate(string n)
        {
        };
        DDNA.Instance.AndroidNotifications.OnDidFailToRegisterForPushNotifications += delegate(string n)
        {
        };
        DDNA.Instance.AndroidNotifications.OnDidReceivePushNotification += delegate(string n)
        {
        };
        DDNA.Instance.AndroidNotifications.OnDidLaunchWithPushNotification += delegate(string n)
        {
        };
        DDNA.Instance.AndroidNotifications.RegisterForPushNotifications(false);
    }

    private void OnFBLoginRewardComplete()
    {
        GameEvent gameEvent = new GameEvent("facebookLoginReward");
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// A null chest or a null item list returns without recording. Each item goes into one Product
    /// with its id, its category as a string and its amount cast to int.
    /// </summary>
    private void OnChestOpened(IxdeTo.PokerWorld.Chests.Chest chest, string openedBy)
    {
        if (chest == null || chest.items == null)
        {
            return;
        }
        GameEvent gameEvent = new GameEvent("chestOpened");
        DeltaDNA.Product product = new DeltaDNA.Product();
        foreach (IxdeTo.PokerWorld.Items.Item item in chest.items)
        {
            product.AddItem(item.id, item.category.ToString(), (int)item.amount);
        }
        gameEvent.AddParam("productsReceived", product);
        gameEvent.AddParam("chestLevel", chest.level);
        gameEvent.AddParam("chestOpenedBy", openedBy);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    private void OnLogError(string error)
    {
        GameEvent gameEvent = new GameEvent("errorLog");
        gameEvent.AddParam("errorMessage", error);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// Unlike OnChestOpened, this does not check the chest for null before reading its level.
    /// </summary>
    private void OnCalendarCompleted(IxdeTo.PokerWorld.Chests.Chest chest)
    {
        GameEvent gameEvent = new GameEvent("calendarEndReward");
        gameEvent.AddParam("chestLevel", chest.level);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// This and OnCalendarDayClaimed share the event name "calendarDayStateChanged" and differ only
    /// in the state string, "COMPLETED" or "CLAIMED", sent with the day index.
    /// </summary>
    private void OnCalendarDayObjectiveCompleted(CalendarDay day)
    {
        GameEvent gameEvent = new GameEvent("calendarDayStateChanged");
        gameEvent.AddParam("state", "COMPLETED");
        gameEvent.AddParam("dayIndex", day.index);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    private void OnCalendarDayClaimed(CalendarDay day)
    {
        GameEvent gameEvent = new GameEvent("calendarDayStateChanged");
        gameEvent.AddParam("state", "CLAIMED");
        gameEvent.AddParam("dayIndex", day.index);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// Sends an engagement request named after the decision point. The callback captures
    /// decisionPoint so EngagementReceived can tell APIManager which request finished.
    /// </summary>
    private void HandleABTest(string decisionPoint)
    {
        Engagement engagement = new Engagement(decisionPoint);
        DDNA.Instance.RequestEngagement(engagement, delegate(Dictionary<string, object> actions)
        {
            this.EngagementReceived(decisionPoint, actions);
        });
    }

    /// <summary>
    /// Success needs a "parameters" entry in the engagement response, which is cast to a dictionary
    /// and handed back as the only argument. A response without that key is reported as a failure
    /// with no arguments. A "parameters" value of another type throws on the cast.
    /// </summary>
    private void EngagementReceived(string decisionPoint, Dictionary<string, object> actions)
    {
        if (actions.ContainsKey("parameters"))
        {
            Dictionary<string, object> parameters = (Dictionary<string, object>)actions["parameters"];
            Singleton<APIManager>.Instance.CompleteAPIAction("abTest", this, decisionPoint, new object[]
            {
                parameters
            });
            return;
        }
        Singleton<APIManager>.Instance.FailAPIAction("abTest", this, decisionPoint, new object[0]);
    }

    /// <summary>
    /// Attribution errors are only logged and never recorded as analytics events.
    /// </summary>
    public void DidReceiveConversionDataWithError(string json)
    {
        Debug.LogError("DidReceiveConversionDataWithError: " + json);
    }

    /// <summary>
    /// Records attribution at most once per stored profile. The "appsflyerEventSent" flag is
    /// checked first and saved only after RecordEvent, so a throw while parsing leaves the flag
    /// unset and the next callback tries again. This event does not get the default parameters.
    /// </summary>
    public void DidReceiveConversionData(string json)
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey("appsflyerEventSent"))
        {
            return;
        }
        if (!GameManager.Instance.releaseBuild)
        {
            Debug.Log("DidReceiveConversionData :" + json);
        }
        JSONObject jsonobject = new JSONObject(json, -2, false, false, false);
        GameEvent gameEvent = new GameEvent("appsFlyerAttribution");
        // A missing field becomes an empty string. That lets the channel test below treat "absent"
        // and "empty" the same way.
        string mediaSource = (!jsonobject.HasField("media_source")) ? string.Empty : jsonobject["media_source"].str;
        string campaign = (!jsonobject.HasField("campaign")) ? string.Empty : jsonobject["campaign"].str;
        gameEvent.AddParam("afAttrMediaSource", mediaSource);
        gameEvent.AddParam("afAttrCampaign", campaign);
        // When both are empty the channel is "Organic"; otherwise it is the two joined by "::".
        // For example, media "fb" with campaign "spring" gives "fb::spring", and only a campaign
        // of "x" gives "::x".
        if (mediaSource == string.Empty && campaign == string.Empty)
        {
            gameEvent.AddParam("acquisitionChannel", "Organic");
        }
        else
        {
            gameEvent.AddParam("acquisitionChannel", mediaSource + "::" + campaign);
        }
        // The status is upper-cased, so a value of "Organic" is sent as "ORGANIC".
        gameEvent.AddParam("afAttrStatus", (!jsonobject.HasField("af_status")) ? string.Empty : jsonobject["af_status"].str.ToUpper());
        gameEvent.AddParam("afAttrMessage", (!jsonobject.HasField("af_message")) ? string.Empty : jsonobject["af_message"].str);
        gameEvent.AddParam("afAttrClickID", (!jsonobject.HasField("clickid")) ? string.Empty : jsonobject["clickid"].str);
        gameEvent.AddParam("afAttrSiteID", (!jsonobject.HasField("af_siteid")) ? string.Empty : jsonobject["af_siteid"].str);
        gameEvent.AddParam("afAttrSub1", (!jsonobject.HasField("af_sub1")) ? string.Empty : jsonobject["af_sub1"].str);
        gameEvent.AddParam("afAttrSub2", (!jsonobject.HasField("af_sub2")) ? string.Empty : jsonobject["af_sub2"].str);
        gameEvent.AddParam("afAttrSub3", (!jsonobject.HasField("af_sub3")) ? string.Empty : jsonobject["af_sub3"].str);
        gameEvent.AddParam("afAttrSub4", (!jsonobject.HasField("af_sub4")) ? string.Empty : jsonobject["af_sub4"].str);
        gameEvent.AddParam("afAttrSub5", (!jsonobject.HasField("af_sub5")) ? string.Empty : jsonobject["af_sub5"].str);
        // The click and install times are left out entirely when missing or empty. All other
        // fields are always sent, with an empty string as the fallback.
        if (jsonobject.HasField("click_time") && jsonobject["click_time"].str != string.Empty)
        {
            gameEvent.AddParam("afAttrClickTime", jsonobject["click_time"].str);
        }
        if (jsonobject.HasField("install_time") && jsonobject["install_time"].str != string.Empty)
        {
            gameEvent.AddParam("afAttrInstallTime", jsonobject["install_time"].str);
        }
        gameEvent.AddParam("afAttrAgency", (!jsonobject.HasField("agency")) ? string.Empty : jsonobject["agency"].str);
        // Sent as false when "is_fb" is absent; otherwise the JSON boolean value is used.
        gameEvent.AddParam("afAttrIsFacebook", jsonobject.HasField("is_fb") && jsonobject["is_fb"].b);
        gameEvent.AddParam("afAttrAdgroupName", (!jsonobject.HasField("adgroup_name")) ? string.Empty : jsonobject["adgroup_name"].str);
        gameEvent.AddParam("afAttrAdgroupID", (!jsonobject.HasField("adgroup_id")) ? string.Empty : jsonobject["adgroup_id"].str);
        gameEvent.AddParam("afAttrCampaignID", (!jsonobject.HasField("campaign_id")) ? string.Empty : jsonobject["campaign_id"].str);
        gameEvent.AddParam("afAttrAdsetName", (!jsonobject.HasField("adset_name")) ? string.Empty : jsonobject["adset_name"].str);
        gameEvent.AddParam("afAttrAdsetID", (!jsonobject.HasField("adset_id")) ? string.Empty : jsonobject["adset_id"].str);
        gameEvent.AddParam("afAttrAdID", (!jsonobject.HasField("ad_id")) ? string.Empty : jsonobject["ad_id"].str);
        DDNA.Instance.RecordEvent(gameEvent);
        Singleton<SaveAndLoadProxy>.Instance.SaveInt("appsflyerEventSent", 1);
    }

    /// <summary>
    /// Reads the attempt counter without changing it, so the end event reports the same attempt
    /// number that OnMatchStarted saved. Nothing is recorded unless MatchManager says the placement
    /// in finished counts as a win for the current spot.
    /// </summary>
    private void OnMatchEnded(MatchInfo matchInfo, int amountOfMatchesFinished, int finished)
    {
        int attempts = Singleton<SaveAndLoadProxy>.Instance.LoadInt("tournamentAttempts_" + matchInfo.spotId, 0);
        // The tournament name is "R", the cluster id, "_" and the spot id in their string forms,
        // the same format OnMatchStarted builds.
        string name = string.Concat(new object[]
        {
            "R",
            matchInfo.clusterId,
            "_",
            matchInfo.spotId
        });
        if (!Singleton<MatchManager>.Instance.CheckMatchWon(Singleton<MatchManager>.Instance.CurrentSpot, finished))
        {
            return;
        }
        GameEvent gameEvent = new GameEvent("tournamentEnded").AddParam("tournamentName", name).AddParam("tournamentType", "POKER").AddParam("tournamentAttempts", attempts).AddParam("tournamentPlacement", finished);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// Counts attempts per spot in the stored key "tournamentAttempts_&lt;spotId&gt;". The first
    /// start on a spot loads 0, saves 1 and reports 1, and the next start reports 2. The counter is
    /// saved before the event is recorded.
    /// </summary>
    private void OnMatchStarted(MatchInfo matchInfo)
    {
        int attempts = Singleton<SaveAndLoadProxy>.Instance.LoadInt("tournamentAttempts_" + matchInfo.spotId, 0);
        attempts++;
        Singleton<SaveAndLoadProxy>.Instance.SaveInt("tournamentAttempts_" + matchInfo.spotId, attempts);
        string name = string.Concat(new object[]
        {
            "R",
            matchInfo.clusterId,
            "_",
            matchInfo.spotId
        });
        GameEvent gameEvent = new GameEvent("tournamentStarted").AddParam("tournamentName", name).AddParam("tournamentType", "POKER").AddParam("tournamentAttempts", attempts);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    private void OnGameProgressChanged(int totalProgress)
    {
        // The progress value passed in is not added to the event; progress reaches the event only
        // through userGameProgress in the default parameters.
        GameEvent gameEvent = new GameEvent("gameProgressChanged");
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// Prefers the active cluster from WorldManager when one exists, falls back to the current
    /// match spot's cluster, and returns ClusterID.NONE when neither is available.
    /// </summary>
    private ClusterID GetClusterId()
    {
        if (WorldManager.Instance != null)
        {
            return WorldManager.Instance.GetActiveCluster();
        }
        if (Singleton<MatchManager>.Instance.CurrentSpot != null)
        {
            return Singleton<MatchManager>.Instance.CurrentSpot.clusterId;
        }
        return ClusterID.NONE;
    }

    /// <summary>
    /// Records a session start with the avatar name. On the first session of a player with zero
    /// reputation, it also records the chips already held as a FIRST_SESSION source event, using an
    /// int cast of the chip count.
    /// </summary>
    private void OnSessionCountChanged(int sessionCount, int previousSessionTime)
    {
        GameEvent gameEvent = new GameEvent("sessionStarted").AddParam("avatarID", PlayerManager.Instance.UserInfo.AvatarName);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
        if (sessionCount == 1 && PlayerManager.Instance.UserReputation == 0f)
        {
            this.OnSource(SourceType.FIRST_SESSION, ShopProductCurrencyType.CHIPS, (int)PlayerManager.Instance.UserChips);
        }
    }

    private void OnOfferActivated(OfferData offerData)
    {
        GameEvent gameEvent = new GameEvent("offerActivated").AddParam("productType", offerData.type);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    private void OnSlotBankrupt()
    {
        GameEvent gameEvent = new GameEvent("slotsBankrupt");
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// Each hand result is expected to be 1 for a win, 0 for a push or -1 for a loss. For [1, -1,
    /// 1, 0] this sends wins 2, pushes 1, losses 1, sum 1 and count 4. Any other value adds to the
    /// sum and count but to none of the three tallies.
    /// </summary>
    private void OnBlackjackEndRound(List<int> results)
    {
        int resultSum = results.Sum();
        int winCount = results.Count((int n) => n == 1);
        int pushCount = results.Count((int n) => n == 0);
        int loseCount = results.Count((int n) => n == -1);
        GameEvent gameEvent = new GameEvent("blackjackEndRound").AddParam("blackjackHandWinCount", winCount).AddParam("blackjackHandPushCount", pushCount).AddParam("blackjackHandLoseCount", loseCount).AddParam("blackjackResultSum", resultSum).AddParam("blackjackResultCount", results.Count);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    private void OnBlackjackBankrupt()
    {
        GameEvent gameEvent = new GameEvent("blackjackBankrupt");
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// OnSink and OnSource record spending and earning of virtual currency, with the type and
    /// currency sent as their enum names.
    /// </summary>
    private void OnSink(SinkType type, ShopProductCurrencyType gameCurrency, int amount)
    {
        GameEvent gameEvent = new GameEvent("sink");
        this.AddDefaultParameters(gameEvent);
        gameEvent.AddParam("sinkType", type.ToString()).AddParam("virtualCurrencyType", gameCurrency.ToString()).AddParam("virtualCurrencyAmount", amount);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    private void OnSource(SourceType type, ShopProductCurrencyType gameCurrency, int amount)
    {
        GameEvent gameEvent = new GameEvent("source");
        this.AddDefaultParameters(gameEvent);
        gameEvent.AddParam("sourceType", type.ToString()).AddParam("virtualCurrencyType", gameCurrency.ToString()).AddParam("virtualCurrencyAmount", amount);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// Used for all three store sources: Unity IAP passes its purchase args, and the Steam and
    /// Facebook wrappers pass null. A fixed prefix is stripped from the product id to give both
    /// transactionName and productID. The price is sent as a real-currency amount through
    /// ConvertPriceToInt.
    /// </summary>
    private void OnTransactionCompleted(ShopProduct shopProduct, PurchaseEventArgs e)
    {
        GameEvent gameEvent = new GameEvent("transaction");
        gameEvent.AddParam("transactionName", shopProduct.id.Replace("com.youdagames.pokerworld.", string.Empty)).AddParam("productID", shopProduct.id.Replace("com.youdagames.pokerworld.", string.Empty)).AddParam("productType", shopProduct.type).AddParam("transactionType", "PURCHASE").AddParam("transactionCount", ShopManager.Instance.GetProductBoughtAmount()).AddParam("productsReceived", this.GetProductsReceived(shopProduct)).AddParam("productsSpent", new DeltaDNA.Product().SetRealCurrency(shopProduct.priceCurrencyCode, this.ConvertPriceToInt(shopProduct.priceCurrencyCode, shopProduct.price)));
        this.AddPlatformSpecificDataToEvent(gameEvent, shopProduct, e);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// Goes through decimal and passes the currency code to the SDK's ConvertCurrency, which
    /// returns the integer amount the SDK expects for that currency.
    /// </summary>
    private int ConvertPriceToInt(string code, float price)
    {
        decimal amount = Convert.ToDecimal(price);
        return DeltaDNA.Product<DeltaDNA.Product>.ConvertCurrency(code, amount);
    }

    /// <summary>
    /// Both receipt keys are first set to "none". The Google Play branch adds them again from the
    /// decoded payload, and the iOS branch adds the receipt again together with the transaction id.
    /// Both do this only when purchase args exist, carry a receipt and that receipt's JSON has a
    /// "Payload" entry. Null args, which is what the Steam and Facebook paths pass, keep "none".
    /// </summary>
    private void AddPlatformSpecificDataToEvent(GameEvent transactionEvent, ShopProduct shopProduct, PurchaseEventArgs e)
    {
        transactionEvent.AddParam("transactionReceipt", "none");
        transactionEvent.AddParam("transactionReceiptSignature", "none");
        switch (GameManager.Instance.buildPlatform)
        {
            case BuildPlatform.GooglePlay:
                transactionEvent.AddParam("transactionServer", "GOOGLE");
                if (e != null && e.purchasedProduct.hasReceipt)
                {
                    // The store receipt is a JSON wrapper, and its "Payload" string is the
                    // platform's own receipt data.
                    Dictionary<string, object> dictionary = MiniJsonExtensions.HashtableFromJson(e.purchasedProduct.receipt);
                    if (dictionary != null && dictionary.ContainsKey("Payload"))
                    {
                        string json = dictionary["Payload"].ToString();
                        // On Google Play, the payload is itself JSON holding the purchase data and
                        // its signature, which become the receipt and signature parameters.
                        GooglePlayPayload googlePlayPayload = JsonUtility.FromJson<GooglePlayPayload>(json);
                        transactionEvent.AddParam("transactionReceipt", googlePlayPayload.json);
                        transactionEvent.AddParam("transactionReceiptSignature", googlePlayPayload.signature);
                    }
                }
                return;
            case BuildPlatform.iOS:
                transactionEvent.AddParam("transactionServer", "APPLE");
                if (e != null && e.purchasedProduct.hasReceipt)
                {
                    Dictionary<string, object> dictionary2 = MiniJsonExtensions.HashtableFromJson(e.purchasedProduct.receipt);
                    if (dictionary2 != null && dictionary2.ContainsKey("Payload"))
                    {
                        string value = dictionary2["Payload"].ToString();
                        transactionEvent.AddParam("transactionID", e.purchasedProduct.transactionID);
                        transactionEvent.AddParam("transactionReceipt", value);
                    }
                }
                return;
            case BuildPlatform.Steam:
                transactionEvent.AddParam("transactionServer", "VALVE");
                return;
            case BuildPlatform.Gameroom:
                transactionEvent.AddParam("transactionServer", "FACEBOOK");
                return;
            // Any platform without its own case, including editor and capture builds, reports the
            // server as "EDITOR".
            default:
                transactionEvent.AddParam("transactionServer", "EDITOR");
                return;
        }
    }

    private void Steam_OnTransactionCompleted(ShopProduct shopProduct)
    {
        this.OnTransactionCompleted(shopProduct, null);
    }

    private void Facebook_OnTransactionCompleted(ShopProduct shopProduct)
    {
        this.OnTransactionCompleted(shopProduct, null);
    }

    /// <summary>
    /// Adds chips and tickets only when their counts are above zero, using the enum name as both
    /// the currency name and type. A product granting neither gives an empty Product.
    /// </summary>
    private DeltaDNA.Product GetProductsReceived(ShopProduct shopProduct)
    {
        DeltaDNA.Product product = new DeltaDNA.Product();
        if (shopProduct.chips > 0)
        {
            product.AddVirtualCurrency(ShopProductCurrencyType.CHIPS.ToString(), ShopProductCurrencyType.CHIPS.ToString(), shopProduct.chips);
        }
        if (shopProduct.tickets > 0)
        {
            product.AddVirtualCurrency(ShopProductCurrencyType.TICKET.ToString(), ShopProductCurrencyType.TICKET.ToString(), shopProduct.tickets);
        }
        return product;
    }

    /// <summary>
    /// Shared session, progress, wallet and client fields appended to every event here except the
    /// attribution event. The install time is formatted through GetDeltaTimeStampFromUnixTime.
    /// </summary>
    private void AddDefaultParameters(GameEvent gameEvent)
    {
        gameEvent.AddParam("sessionCount", Singleton<SessionInfo>.Instance.SessionCount).AddParam("sessionTime", Singleton<SessionInfo>.Instance.SessionTime).AddParam("sessionTimeTotal", Singleton<SessionInfo>.Instance.SessionTimeTotal).AddParam("userLevel", Singleton<LevelManager>.Instance.GetUserLevel()).AddParam("userReputation", PlayerManager.Instance.UserInfo.Reputation).AddParam("userRegion", Singleton<GameProgressInfo>.Instance.Region).AddParam("userRegionProgress", Singleton<GameProgressInfo>.Instance.RegionProgress).AddParam("userGameProgress", Singleton<GameProgressInfo>.Instance.GameProgress).AddParam("userChips", PlayerManager.Instance.UserInfo.TotalChips).AddParam("userTickets", PlayerManager.Instance.UserInfo.TotalTickets).AddParam("clientVersion", Application.version).AddParam("clientInstallDate", this.GetDeltaTimeStampFromUnixTime(Singleton<TimeManager>.Instance.InstallTime)).AddParam("userPayingSegment", this.GetPayerSegment());
    }

    /// <summary>
    /// Sets the platform string given to the SDK in Start. CaptureBuild and any unlisted platform
    /// both give "UNKNOWN".
    /// </summary>
    private string GetPlatform()
    {
        switch (GameManager.Instance.buildPlatform)
        {
            case BuildPlatform.GooglePlay:
                return "ANDROID";
            case BuildPlatform.iOS:
                return "IOS";
            case BuildPlatform.Steam:
                return "STEAM";
            case BuildPlatform.Gameroom:
                return "FACEBOOK_GAMEROOM";
            case BuildPlatform.CaptureBuild:
                return "UNKNOWN";
            default:
                return "UNKNOWN";
        }
    }

    /// <summary>
    /// Converts Unix seconds with UITools and formats the result with the event timestamp pattern
    /// under the invariant culture, so the device locale cannot change digits or separators.
    /// </summary>
    public string GetDeltaTimeStampFromUnixTime(int unixTime)
    {
        DateTime dateTime = UITools.UnixTimeStampToDateTime(unixTime);
        string timestamp = dateTime.ToString(Settings.EVENT_TIMESTAMP_FORMAT, CultureInfo.InvariantCulture);
        if (timestamp.EndsWith(".1000"))
        {
            timestamp.Replace(".1000", ".999");
        }
        return timestamp;
    }

    /// <summary>
    /// Returns -1 when ShopManager has no instance, so the default parameters can still be built
    /// before the shop exists.
    /// </summary>
    private int GetPayerSegment()
    {
        if (ShopManager.Instance != null)
        {
            return ShopManager.Instance.GetUserPayingSegment();
        }
        return -1;
    }

    /// <summary>
    /// All four share handlers record the same event name, with the share stage as the value of the
    /// "facebookShareState" parameter.
    /// </summary>
    private void OnFBShareClicked(bool hasPublishPermission)
    {
        if (!hasPublishPermission)
        {
            this.NewGameEvent(this.facebookEvent, this.facebookParamKey, "facebookShareClickedWithoutPermissions");
            return;
        }
        this.NewGameEvent(this.facebookEvent, this.facebookParamKey, "facebookShareClickedWithPermissions");
    }

    private void OnFBShareMenuOpened()
    {
        this.NewGameEvent(this.facebookEvent, this.facebookParamKey, "facebookShareMenuOpened");
    }

    private void OnFBShareLogin()
    {
        this.NewGameEvent(this.facebookEvent, this.facebookParamKey, "facebookShareLogin");
    }

    private void OnFBShareUploaded()
    {
        this.NewGameEvent(this.facebookEvent, this.facebookParamKey, "facebookShareUploaded");
    }

    /// <summary>
    /// Records the friend count once and then unsubscribes itself, so later friend reloads are not
    /// recorded.
    /// </summary>
    private void OnFriendsLoaded()
    {
        this.NewGameEvent("friendList", "friendsAmount", Singleton<FriendManager>.Instance.GetPlayerFriendsList.Count);
        FriendManager.OnFriendsLoaded -= new Action(this.OnFriendsLoaded);
    }

    private void OnObjectiveStatisticsSaved(string objectiveState, ObjectiveData objectiveData)
    {
        this.ObjectiveEvent(objectiveState, objectiveData.id);
    }

    /// <summary>
    /// Uses an empty objective id, so its dedupe key in ObjectiveEvent is "OutOfObjectives_".
    /// </summary>
    private void OnOutOfObjectives()
    {
        this.ObjectiveEvent("OutOfObjectives", string.Empty);
    }

    /// <summary>
    /// Skips an event when its "state_id" key equals the last key stored under
    /// "SentObjectiveState". The same state for the same objective twice in a row records once, but
    /// it records again after any other key has been sent in between. The new key is saved before
    /// the event is recorded, and the event also carries the running started, completed and failed
    /// objective totals from Statistics.
    /// </summary>
    private void ObjectiveEvent(string objectiveState, string objectiveId)
    {
        string lastSentState = Singleton<SaveAndLoadProxy>.Instance.Load("SentObjectiveState");
        string stateKey = objectiveState + "_" + objectiveId;
        if (lastSentState != stateKey)
        {
            Singleton<SaveAndLoadProxy>.Instance.Save("SentObjectiveState", stateKey);
            GameEvent gameEvent = new GameEvent("objectives").AddParam("objectiveState", objectiveState).AddParam("objectiveId", objectiveId).AddParam("objectivesStarted", Singleton<Statistics>.Instance.data.objectivesStarted).AddParam("objectivesCompleted", Singleton<Statistics>.Instance.data.objectivesCompleted).AddParam("objectivesFailed", Singleton<Statistics>.Instance.data.objectivesFailed);
            this.AddDefaultParameters(gameEvent);
            DDNA.Instance.RecordEvent(gameEvent);
        }
    }

    private void OnGameActionDone(string actionName)
    {
        this.NewGameEvent("gameAction", "actionDone", actionName);
    }

    private void OnButtonClicked(string buttonName)
    {
        this.NewGameEvent("buttonClicked", "buttonClickedName", buttonName);
    }

    private void NewGameEvent(string eventName)
    {
        GameEvent gameEvent = new GameEvent(eventName);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }

    /// <summary>
    /// Records an event with one custom parameter plus the default set. The value is typed as
    /// object so that both counts and names can be passed.
    /// </summary>
    private void NewGameEvent(string eventName, string key, object value)
    {
        GameEvent gameEvent = new GameEvent(eventName).AddParam(key, value);
        this.AddDefaultParameters(gameEvent);
        DDNA.Instance.RecordEvent(gameEvent);
    }
}
