/*
 * Drives the always-present game overlay: it shows or hides buttons depending on the active scene,
 * open popups, the map intro and trophy events, and it animates the chip, ticket and reputation
 * counters. A single static instance is kept, and the first Awake to run claims it. Start
 * subscribes to scene loads, user-info changes, particle arrivals, map events and key input, and
 * OnDestroy removes the same handlers. After each scene load or full-screen menu close, the shown
 * amounts are resynced from PlayerManager and HandleButtons reruns, choosing one layout for
 * "Poker", "Blackjack" and "Slots" and another for any other scene. A particle arrival sets a
 * target total that Update counts toward over an inspector-set duration, while losses reported by
 * SetUserInfo are applied instantly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using GameSparks.RT;

public class HUD : MonoBehaviour
{
    public static Action OnFBShareMenuOpened;

    #region inspectorFields

    [Header("> TOP LEFT BUTTONS")]

    public GameObject chipsButton;
    public GameObject chipsAlert;
    public GameObject chipsIcon;
    public Text chipsLabel;
    public GameObject chipsPlus;

    [Space]
    public GameObject ticketButton;
    public GameObject ticketsAlert;
    public GameObject ticketsIcon;
    public Text ticketsLabel;
    public GameObject ticketsPlus;
    
    [Space]
    public GameObject reputationButton;
    public Text reputationLabel;

    public Text levelLabel;
    public Image userAvatar;

    /// <summary>
    /// Usually hidden by setting alpha to 0 and interactable to false, so its GameObject stays
    /// active; only the intro handlers deactivate the GameObject itself.
    /// </summary>
    [SerializeField] private CanvasGroup objectiveButton;

    [Header("> TOP RIGHT BUTTONS")]
    public GameObject menuButton;
    public GameObject closeButton;
    public GameObject friendInviteButton;
    public CalendarButton calendarButton;

    [SerializeField]  private GameObject m_FriendInviteAlert;
    [SerializeField]  private FriendInviteMessage m_FriendInviteMessage;

    [Header("> BOTTOM LEFT BUTTONS")]
    public CanvasGroup bottomLeftButtons;
    public GameObject notoriousButton;
    public GameObject statusSymbolButton;
    public GameObject freeChipsButton;
    public GameObject spinNowButton;
    public GameObject homeButton;

    [Header("> BOTTOM RIGHT BUTTONS")]
    public GameObject surveyButton;
    [SerializeField] private GameObject m_BottomRightButtons;
    /// <summary>
    /// Not serialized: Awake fills this with a copy of the "MiniMenuButton" prefab loaded from
    /// Resources.
    /// </summary>
    private GameObject m_MiniMenuBoatButton;
    [SerializeField] private GameObject m_MiniMenuBgClick;
    public GameObject MiniMenuBgClick { get { return m_MiniMenuBgClick; } set { m_MiniMenuBgClick = value; } }


    [Header("> POKER HUD BUTTONS")]
    public GameObject topGradient;
    public GameObject bottomGradient;

    [Header("> HAMBURGER MENU")]
    public RectTransform hamburgerMenu;
    public GameObject hamburgerBgClick;
    public GameObject GPGSButtons;
    public GameObject gameCenterButtons;
    public GameObject steamButtons;
    public GameObject leaveTableButton;
    public GameObject profileButton;
    public GameObject quitButton;
    public GameObject redeemButton;

    public Image screenshotLogoImage;

    #endregion inspectorFields

    [Space(20)]
    private static HUD _instance;

    private static Action _screenshotTakenCallback;
    private static Action _screenshotOverlayCallback;

    private List<MoveParticlesComp> particlesActive;
    /// <summary>
    /// Checked by ChipsClicked and TicketsClicked; set through EnableShopButtons.
    /// </summary>
    private bool _shopEnabled = true;
    /// <summary>
    /// Checked by ReputationClicked; set through EnableProfileButton.
    /// </summary>
    private bool _profileEnabled = true;
    private bool _hamburgerOpen;
    /// <summary>
    /// While true, HandleButtons returns at once, so a scene load during the intro cannot bring
    /// buttons back that OnIntroStarted hid.
    /// </summary>
    private bool _introBusy;
    private bool _boatUnlocked;

    public static HUD Instance
    {
        get
        {
            return _instance;
        }
    }

    private bool _hamburgerActive;
    /// <summary>
    /// Changes as soon as ShowHamburgerMenu or HideHamburgerMenu is called, not when the slide
    /// tween finishes.
    /// </summary>
    public bool HamburgerActive
    {
        get
        {
            return _hamburgerActive;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        // Both full-screen click catchers start off; ShowHamburgerMenu turns hamburgerBgClick on
        // and HideHamburgerMenu turns it off again.
        hamburgerBgClick.SetActive(false);
        MiniMenuBgClick.SetActive(false);

        calendarButton.TryToSetActive(true);
        GPGSButtons.SetActive(true);
        gameCenterButtons.SetActive(false);
        steamButtons.SetActive(false);

        quitButton.SetActive(true);

        friendInviteButton.SetActive(true);

        redeemButton.SetActive(true);

        // Requires a "MiniMenuButton" prefab in a Resources folder. Because the copy becomes a
        // child of m_BottomRightButtons, HideBottomButtons hides it as well.
        GameObject miniMenuButton = Instantiate(Resources.Load("MiniMenuButton")) as GameObject;
        // Assigning transform.parent keeps the world position, so the next two lines reset the
        // scale to one and the local z to zero.
        miniMenuButton.transform.parent = m_BottomRightButtons.transform;
        miniMenuButton.transform.localScale = Vector3.one;
        miniMenuButton.transform.localPosition = new Vector3(miniMenuButton.transform.localPosition.x, miniMenuButton.transform.localPosition.y, 0.0f);

        m_MiniMenuBoatButton = miniMenuButton;
    }

    /// <summary>
    /// Removes any open button tips, reactivates the HUD and reapplies the layout for the new
    /// scene. SetUserInfoManual then snaps the chip and ticket labels and the count bases to the
    /// stored totals.
    /// </summary>
    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        Singleton<ButtonTips>.Instance.RemoveTips();
        Show();
        HandleButtons();

        SetUserInfoManual(PlayerManager.Instance.UserInfo);

        EnableShopButtons(true);
        EnableShopButtons(true);
    }

    /// <summary>
    /// The table scenes hide the map-only buttons, and what they show depends on which popups are
    /// open. Other scenes show the map buttons and gate some of them by match wins.
    /// </summary>
    private void HandleButtons()
    {
        if (_introBusy)
        {
            return;
        }

        var activeSceneName = SceneManager.GetActiveScene().name;
        if (activeSceneName == "Poker" || activeSceneName == "Blackjack" || activeSceneName == "Slots")
        {
            // Moves the hamburger panel to its closed X of 500 with zero duration. This skips the
            // sound, the GameEvents call and the _hamburgerActive change that HideHamburgerMenu
            // makes.
            hamburgerMenu.DOAnchorPosX(500.0f, 0.0f);
            notoriousButton.SetActive(false);
            statusSymbolButton.SetActive(false);
            freeChipsButton.SetActive(false);
            spinNowButton.SetActive(false);
            m_MiniMenuBoatButton.SetActive(false);

            HideHomeButton();
            surveyButton.SetActive(false);

            ticketButton.SetActive(false);
            reputationButton.SetActive(false);

            // When an end-of-match popup is open, the currency buttons are shown. Otherwise, while
            // any start popup is open, only the gradients are turned off; that early return also
            // skips the leaveTableButton and profileButton updates below.
            if (!MenuManager.Instance.MenuOpen("EndPokerPopup") && !MenuManager.Instance.MenuOpen("EndPokerLostPopup"))
            {
                if (MenuManager.Instance.MenuOpen("StartPokerPopup") || MenuManager.Instance.MenuOpen("StartDailyChallengePokerPopup") || MenuManager.Instance.MenuOpen("StartNotoriousPokerPopup") || MenuManager.Instance.MenuOpen("StartMainPokerPopup"))
                {
                    SetGradient(false);
                    return;
                }
                menuButton.SetActive(true);

                calendarButton.TryToSetActive(true);
                friendInviteButton.SetActive(true);

                // The objective button stays hidden in Slots and is restored in Poker and
                // Blackjack.
                if (activeSceneName == "Slots")
                {
                    objectiveButton.alpha = 0.0f;
                    objectiveButton.interactable = false;
                }
                else
                {
                    objectiveButton.alpha = 1.0f;
                    objectiveButton.interactable = true;
                }

                // Poker hides the chip count; Blackjack and Slots show it.
                if (SceneManager.GetActiveScene().name == "Poker")
                {
                    chipsLabel.gameObject.SetActive(false);
                }
                else
                {
                    chipsLabel.gameObject.SetActive(true);
                }
            }
            else
            {
                ticketButton.SetActive(true);
                reputationButton.SetActive(true);
                chipsLabel.gameObject.SetActive(true);
            }

            leaveTableButton.SetActive(true);
            profileButton.SetActive(false);
            SetGradient(false);
        }
        else
        {
            // The top-right buttons come back only when no animated trophy is waiting to be
            // clicked. OnShownTrophy hid them, and OnClickedTrophy restores them.
            if (!_trophyShown && !_trophyShown)
            {
                menuButton.SetActive(true);

                calendarButton.TryToSetActive(true);
                friendInviteButton.SetActive(true);

                objectiveButton.alpha = 1.0f;
                objectiveButton.interactable = true;
            }

            freeChipsButton.SetActive(true);
            spinNowButton.SetActive(true);

            notoriousButton.SetActive(true);
            statusSymbolButton.SetActive(true);

            m_MiniMenuBoatButton.SetActive(true);

            var stats = Singleton<Statistics>.Instance.data;

            // Unlocks by total wins: 0 hides both buttons, 1 or 2 shows only the notorious button,
            // and 3 or more shows both. For example, with 2 wins statusSymbolButton stays off.
            if (stats.totalMatchesWon < 1)
            {
                notoriousButton.SetActive(false);
                statusSymbolButton.SetActive(false);
            }
            else if (stats.totalMatchesWon == 1 || stats.totalMatchesWon == 2)
            {
                statusSymbolButton.SetActive(false);
            }

            surveyButton.SetActive(false);

            chipsLabel.gameObject.SetActive(true);

            ticketButton.SetActive(true);
            reputationButton.SetActive(true);

            leaveTableButton.SetActive(false);
            profileButton.SetActive(true);
            // Gradients are on only outside the table scenes; each path through HandleButtons that
            // gets past _introBusy turns them off in the table scenes.
            SetGradient(true);
        }
    }

    public void SetGradient(bool state)
    {
        topGradient.SetActive(state);
        bottomGradient.SetActive(state);
    }

    public void SetChipLabelActive(bool active = true)
    {
        chipsLabel.gameObject.SetActive(active);
    }

    /// <summary>
    /// Only TICKET toggles an object here; a CHIPS value leaves chipsAlert as it is.
    /// </summary>
    public void SetAlertActive(ShopProductCurrencyType type, bool active)
    {
        switch (type)
        {
            case ShopProductCurrencyType.CHIPS:
                break;
            case ShopProductCurrencyType.TICKET:
                ticketsAlert.SetActive(active);
                break;
        }
    }

    public void SetFriendInviteAlertActive(bool active)
    {
        m_FriendInviteAlert.SetActive(active);
    }

    /// <summary>
    /// Passes the call to the message component; the defaults are zero requests and an empty name.
    /// </summary>
    public void ShowFriendInviteMessage(FriendInviteMessageType friendInviteMessageType, int friendRequests = 0, string friendName = "")
    {
        m_FriendInviteMessage.Show(friendInviteMessageType, friendRequests, friendName);
    }

    void Start()
    {
        // With no active offers, both currency alerts are cleared once at startup.
        if (OfferManager.Instance.Data.activeOffers.Count == 0)
        {
            SetAlertActive(ShopProductCurrencyType.CHIPS, false);
            SetAlertActive(ShopProductCurrencyType.TICKET, false);
        }

        // The handlers are added in Start rather than OnEnable, so they stay attached while the
        // HUD GameObject is inactive. This matters because OnIntroStarted deactivates it and
        // OnIntroCompleted must still be called to reactivate it.
        SceneManager.sceneLoaded += OnSceneLoaded;
        PlayerManager.OnUserInfoChanged += SetUserInfo;
        MoveParticlesComp.ParticleReachedChips += OnParticleReachedChips;
        MoveParticlesComp.ParticleReachedTickets += OnParticleReachedTickets;
        MoveParticlesComp.ParticleReachedReputation += OnParticleReachedReputation;
        MapEvents.OnIntroStarted += OnIntroStarted;
        MapEvents.OnIntroCompleted += OnIntroCompleted;
        MapEvents.OnShownAnimatedTrophy += OnShownTrophy;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
        InputManager.OnKeyDownInput += OnInput;
        // SetUserInfo's first call syncs fully through SetUserInfoManual; the layout is applied
        // after that.
        SetUserInfo(PlayerManager.Instance.UserInfo);
        HandleButtons();

        // Stays hidden until a full-screen menu opens with its close button allowed.
        closeButton.SetActive(false);
    }

    void OnDestroy()
    {
        MoveParticlesComp.ParticleReachedChips -= OnParticleReachedChips;
        MoveParticlesComp.ParticleReachedTickets -= OnParticleReachedTickets;
        MoveParticlesComp.ParticleReachedReputation -= OnParticleReachedReputation;

        MapEvents.OnShownAnimatedTrophy -= OnShownTrophy;
        MapEvents.OnClickedTrophy -= OnClickedTrophy;
        MapEvents.OnIntroStarted -= OnIntroStarted;
        MapEvents.OnIntroCompleted -= OnIntroCompleted;
        PlayerManager.OnUserInfoChanged -= SetUserInfo;

        SceneManager.sceneLoaded -= OnSceneLoaded;

        InputManager.OnKeyDownInput -= OnInput;
    }

    private void OnInput(KeyCode key)
    {
    }

    /// <summary>
    /// A target of 0 means idle, so each counter runs only while its target is positive. Update
    /// does not run while the HUD is inactive, so counting pauses during Hide or the intro.
    /// </summary>
    void Update()
    {
        if (chipsTargetAmount > 0)
        {
            CountUpChips();
        }

        if (ticketsTargetAmount > 0)
        {
            CountUpTickets();
        }

        if (reputationTargetAmount > 0)
        {
            CountUpReputation();
        }
    }

    /// <summary>
    /// Hides the top-right and mini-menu buttons while an animated trophy is on the map.
    /// _trophyShown keeps HandleButtons from showing the top-right buttons again until the trophy
    /// is clicked.
    /// </summary>
    void OnShownTrophy(Spot spot)
    {
        _trophyShown = true;
        menuButton.gameObject.SetActive(false);
        calendarButton.TryToSetActive(false);
        friendInviteButton.SetActive(false);
        HideHomeButton();


        objectiveButton.alpha = 0.0f;
        objectiveButton.interactable = false;

        m_MiniMenuBoatButton.SetActive(false);
    }

    /// <summary>
    /// Clears the trophy flag, may show an unlock tip and restores the buttons hidden by
    /// OnShownTrophy.
    /// </summary>
    void OnClickedTrophy(Spot spot)
    {
        _trophyShown = false;
        TriggerButtonTips();
        menuButton.gameObject.SetActive(true);
        calendarButton.TryToSetActive(true);
        friendInviteButton.SetActive(true);
        objectiveButton.alpha = 1.0f;
        objectiveButton.interactable = true;

        m_MiniMenuBoatButton.SetActive(true);
    }

    void OnRevertedToDefault()
    {
    }

    void OnMatchPlayed(object sender, MatchResultEventArgs e)
    {
        TriggerButtonTips();
    }

    void OnIntroStarted()
    {
        _introBusy = true;
        // The whole HUD is deactivated first; the child SetActive calls below still record each
        // child's state for when it is reactivated.
        gameObject.SetActive(false);

        menuButton.SetActive(false);
        calendarButton.TryToSetActive(false);
        friendInviteButton.SetActive(false);
        objectiveButton.gameObject.SetActive(false);
        HideHomeButton();
        HideBottomButtons();
        m_MiniMenuBoatButton.SetActive(false);
    }

    void OnIntroCompleted()
    {
        // The flag must be cleared before HandleButtons at the end, otherwise that call returns at
        // once. HandleButtons then hides whatever the current scene does not allow.
        _introBusy = false;
        gameObject.SetActive(true);

        menuButton.SetActive(true);
        calendarButton.TryToSetActive(true);
        friendInviteButton.SetActive(true);
        objectiveButton.gameObject.SetActive(true);
        ShowHomeButton();
        ShowBottomButtons();
        m_MiniMenuBoatButton.SetActive(true);

        HandleButtons();
    }

    /// <summary>
    /// One win shows the Notorious tip and exactly three wins shows the StatusSymbol tip, both with
    /// 4.0f as the duration argument. Two wins, or four or more, show nothing. This matches the
    /// unlocks in HandleButtons, where the status symbol button appears at three wins.
    /// </summary>
    void TriggerButtonTips()
    {
        var stats = Singleton<Statistics>.Instance.data;

        if (stats.totalMatchesWon < 1)
        {
        }
        else if (stats.totalMatchesWon == 1)
        {
            Singleton<ButtonTips>.Instance.ShowTip(ButtonTipType.Notorious, 4.0f);
        }
        else if (stats.totalMatchesWon == 3)
        {
            Singleton<ButtonTips>.Instance.ShowTip(ButtonTipType.StatusSymbol, 4.0f);
        }
    }

    /// <summary>
    /// Zeroing the target makes Update stop counting chips. The label keeps its last interpolated
    /// text, and chipsShown is not changed, so the next count starts from the old base.
    /// </summary>
    public void ForceStopCountingChips()
    {
        currentChipAmount = 0;
        chipsTargetAmount = 0;
        chipsTimer = 0.0f;
    }

    /// <summary>
    /// For each currency, Shown is the value a count starts from and the last value reached,
    /// TargetAmount is the end value (0 while idle), Timer is the elapsed time and CountDuration is
    /// the length set in the inspector.
    /// </summary>
    private long chipsShown;
    private long chipsTargetAmount;
    private float chipsTimer;
    public float chipsCountDuration;
    private long currentChipAmount;

    private float reputationShown;
    private float reputationTargetAmount;
    private float reputationTimer;
    public float reputationCountDuration;
    private float currentReputationAmount;

    private int ticketsShown;
    private int ticketsTargetAmount;
    private float ticketsTimer;
    public float ticketsCountDuration;
    private long currentTicketsAmount;
    private bool _trophyShown;

    /// <summary>
    /// factor is the elapsed time divided by the duration, capped at 1. For example, with a
    /// duration of 2 and a count from 1000 to 3000, after 1 second factor is 0.5 and the label
    /// shows 2000. A duration of 0 gives an infinite factor, which is capped to 1, so the count
    /// finishes in one frame.
    /// </summary>
    private void CountUpChips()
    {
        chipsTimer += Time.deltaTime;
        float factor = chipsTimer / chipsCountDuration;
        if (factor > 1.0f)
        {
            factor = 1.0f;
        }

        currentChipAmount = (long)Mathf.Lerp(chipsShown, chipsTargetAmount, factor);
        chipsLabel.text = UITools.StringFormatCurrency(currentChipAmount);

        // The exact comparison works because factor was capped to exactly 1.0f. The last frame
        // writes the exact long target and returns the counter to idle.
        if (factor == 1.0f)
        {
            chipsShown = chipsTargetAmount;
            chipsLabel.text = UITools.StringFormatCurrency(chipsTargetAmount); 
            currentChipAmount = 0;
            chipsTargetAmount = 0;
            chipsTimer = 0.0f;
        }
    }

    /// <summary>
    /// Same timing as CountUpChips, but only the internal values change; no label is written here.
    /// </summary>
    private void CountUpReputation()
    {
        reputationTimer += Time.deltaTime;
        float factor = reputationTimer / reputationCountDuration;
        if (factor > 1.0f)
        {
            factor = 1.0f;
        }

        currentReputationAmount = Mathf.Lerp(reputationShown, reputationTargetAmount, factor);

        if (factor == 1.0f)
        {
            reputationShown = reputationTargetAmount;
            currentReputationAmount = 0;
            reputationTargetAmount = 0;
            reputationTimer = 0.0f;
        }
    }

    /// <summary>
    /// Same as CountUpChips, but the label is formatted with plain ToString instead of the currency
    /// format.
    /// </summary>
    private void CountUpTickets()
    {
        ticketsTimer += Time.deltaTime;
        float factor = ticketsTimer / ticketsCountDuration;
        if (factor > 1.0f)
        {
            factor = 1.0f;
        }

        currentTicketsAmount = (long)Mathf.Lerp(ticketsShown, ticketsTargetAmount, factor);
        ticketsLabel.text = currentTicketsAmount.ToString();

        if (factor == 1.0f)
        {
            ticketsShown = ticketsTargetAmount;
            ticketsLabel.text = ticketsTargetAmount.ToString();
            currentTicketsAmount = 0;
            ticketsTargetAmount = 0;
            ticketsTimer = 0.0f;
        }
    }

    private void OnParticleReachedChips(object sender, ParticleEventArgs e)
    {
        // Only the first particle sets the target, taken from the current PlayerManager total.
        // Later particles arriving while a count runs do not restart it or pick up a newer total.
        // Every particle replays the sound and schedules it to stop after the count duration.
        if (chipsTargetAmount == 0)
        {
            chipsTargetAmount = PlayerManager.Instance.UserInfo.TotalChips;
        }

        var audioManager = SoundManager.Instance;
        audioManager.PlaySound("AddChips", 0.0f, 0.6f, 2.0f);
        audioManager.StopAudioAfter("AddChips", chipsCountDuration);
    }

    private void OnParticleReachedTickets(object sender, ParticleEventArgs e)
    {
        if (ticketsTargetAmount == 0)
        {
            ticketsTargetAmount = PlayerManager.Instance.UserInfo.TotalTickets;
        }

        var audioManager = SoundManager.Instance;
        audioManager.PlaySound("AddChips", 0.0f, 0.6f, 2.0f);
        audioManager.StopAudioAfter("AddChips", ticketsCountDuration);
    }

    private void OnParticleReachedReputation(object sender, ParticleEventArgs e)
    {
        if (reputationTargetAmount == 0)
        {
            reputationTargetAmount = PlayerManager.Instance.UserInfo.Reputation;
        }

        var audioManager = SoundManager.Instance;
        audioManager.PlaySound("AddChips", 0.0f, 0.6f, 2.0f);
        audioManager.StopAudioAfter("AddChips", reputationCountDuration);
    }

    /// <summary>
    /// Once true, SetUserInfo no longer resyncs the full amounts; only drops are applied from then
    /// on.
    /// </summary>
    bool setInfo = false;
    /// <summary>
    /// Sets the count bases for all three currencies and writes the chip and ticket labels;
    /// reputation has no label here.
    /// </summary>
    public void SetUserInfoManual(UserInfo playerInfo)
    {
        setInfo = true;
        chipsShown = playerInfo.TotalChips;
        ticketsShown = playerInfo.TotalTickets;
        reputationShown = playerInfo.Reputation;

        chipsLabel.text = UITools.StringFormatCurrency(playerInfo.TotalChips);
        ticketsLabel.text = playerInfo.TotalTickets.ToString();
    }

    /// <summary>
    /// Changes only the displayed value and the count base, not PlayerManager's totals. The next
    /// count-up starts from this amount.
    /// </summary>
    public void ShowFakeChips(long amount)
    {
        chipsShown = amount;
        chipsLabel.text = UITools.StringFormatCurrency(chipsShown);
    }

    public void AddFakeChips(int amount)
    {
        chipsShown += amount;
        chipsLabel.text = UITools.StringFormatCurrency(chipsShown);
    }

    /// <summary>
    /// Uses StringFormatCurrencyWithoutSymbol, while the other ticket label writes use ToString.
    /// </summary>
    public void AddFakeTickets(int amount)
    {
        ticketsShown += amount;
        ticketsLabel.text = UITools.StringFormatCurrencyWithoutSymbol(ticketsShown);
    }

    /// <summary>
    /// Increases are not shown here; they wait for particles to arrive and count up. A drop, such
    /// as 5000 shown and 3000 stored, is applied to the label and the base at once.
    /// </summary>
    public void SetUserInfo(UserInfo playerInfo)
    {
        if(!setInfo)
        {
            SetUserInfoManual(playerInfo);
        }

        //if the user lost chips, ticket or reputation we don't count up, but set the amount instantly.
        if (chipsShown > playerInfo.TotalChips)
        {
            chipsLabel.text = UITools.StringFormatCurrency(playerInfo.TotalChips);
            chipsShown = playerInfo.TotalChips;
        }

        if (reputationShown > playerInfo.Reputation)
        {
            reputationShown = playerInfo.Reputation;
        }

        if (ticketsShown > playerInfo.TotalTickets)
        {
            ticketsLabel.text = playerInfo.TotalTickets.ToString();
            ticketsShown = playerInfo.TotalTickets;
        }

        if (playerInfo.avatar != userAvatar.sprite)
        {
            userAvatar.sprite = playerInfo.avatar;
        }
    }

    /// <summary>
    /// Hides both plus icons and makes ChipsClicked and TicketsClicked return without opening the
    /// shop.
    /// </summary>
    public void EnableShopButtons(bool enabled)
    {
        _shopEnabled = enabled;
        chipsPlus.SetActive(enabled);
        ticketsPlus.SetActive(enabled);
    }

    public void EnableProfileButton(bool enabled)
    {
        _profileEnabled = enabled;
    }

    /// <summary>
    /// Starts a reputation count-up from the current base. For example, a base of 120 and 30 won
    /// gives a target of 150.
    /// </summary>
    internal void ShowIncreasedReputation(long reputationWonLast)
    {
        reputationTargetAmount = reputationShown + reputationWonLast;
    }

    /// <summary>
    /// The bottom-left group fades from 0 to 1 over 0.33 while the bottom-right group appears at
    /// once.
    /// </summary>
    public void ShowBottomButtons()
    {
        bottomLeftButtons.gameObject.SetActive(true);
        bottomLeftButtons.alpha = 0.0f;
        bottomLeftButtons.DOFade(1.0f, 0.33f);

        m_BottomRightButtons.SetActive(true);
    }

    public void HideBottomButtons()
    {
        bottomLeftButtons.gameObject.SetActive(false);
        m_BottomRightButtons.SetActive(false);
    }

    public void HideHomeButton()
    {
        homeButton.SetActive(false);
    }

    public void ShowHomeButton()
    {
        homeButton.SetActive(true);
    }

    public void ShowTopLeftHud()
    {
        ticketButton.SetActive(true);
        reputationButton.SetActive(true);
        chipsLabel.gameObject.SetActive(true);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private string _fullscreenMenuName;
    /// <summary>
    /// Stores the menu name for CloseMenuClicked and hides the top-right buttons. The shop and the
    /// end popups also show the chip count.
    /// </summary>
    public void FullScreenMenuOpened(BaseMenu menu)
    {
        _fullscreenMenuName = menu.name;

        if (!menu.hideCloseButton)
        {
            closeButton.SetActive(true);
        }
        menuButton.SetActive(false);
        calendarButton.TryToSetActive(false);
        friendInviteButton.SetActive(false);

        objectiveButton.alpha = 0.0f;
        objectiveButton.interactable = false;

        if (menu is ShopMenu || menu is EndPokerPopup || menu is EndPokerLostPopup || menu is EndNotoriousPokerPopup || menu is EndNotoriousPokerLostPopup)
        {
            chipsLabel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same as FullScreenMenuOpened, except that the close button is left to the caller through
    /// ShowCloseButton.
    /// </summary>
    public void FullScreenMenuOpenedManualCloseButton(BaseMenu menu)
    {
        _fullscreenMenuName = menu.name;

        menuButton.SetActive(false);
        calendarButton.TryToSetActive(false);
        friendInviteButton.SetActive(false);

        objectiveButton.alpha = 0.0f;
        objectiveButton.interactable = false;

        chipsLabel.gameObject.SetActive(true);
    }

    public void ShowCloseButton()
    {
        closeButton.SetActive(true);
    }

    public void HideCloseButton()
    {
        closeButton.SetActive(false);
    }

    /// <summary>
    /// Resyncs the amounts, clears the stored name, hides the close button and reapplies the scene
    /// layout.
    /// </summary>
    public void FullScreenMenuClosed(BaseMenu menu)
    {
        if (PlayerManager.Instance != null )
        {
            SetUserInfoManual(PlayerManager.Instance.UserInfo);
        }
        else
        {
            Debug.LogError("[HUD.cs] PlayerManager.Instance == null");
        }

        _fullscreenMenuName = string.Empty;
        closeButton.SetActive(false);
        HandleButtons();
    }

    public void ResetClicked()
    {
        GameManager.Instance.ResetSave();

        var soundManager = SoundManager.Instance;
        soundManager.PlaySound("ButtonClick");
    }

    public void SurveyClicked()
    {
        MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.DO_SURVEY);
    }

    /// <summary>
    /// In the table scenes HandleButtons hides the ticket and reputation buttons, so opening the
    /// shop there shows them again.
    /// </summary>
    public void ChipsClicked()
    {
        if (!_shopEnabled)
        {
            return;
        }

        SetChipLabelActive(true);
        MenuManager.Instance.Show<ShopMenu>(new object[] { ShopMenu.ShopTab.CHIPS, "hudChip" });

        var audioManager = SoundManager.Instance;
        audioManager.PlaySound("ButtonClick");

        var activeSceneName = SceneManager.GetActiveScene().name;
        if (activeSceneName == "Poker" || activeSceneName == "Blackjack" || activeSceneName == "Slots")
        {
            ShowTopLeftHud();
        }
    }

    public void TicketsClicked()
    {
        if (!_shopEnabled)
        {
            return;
        }

        SetChipLabelActive(true);
        MenuManager.Instance.Show<ShopMenu>(new object[] { ShopMenu.ShopTab.TICKETS, "hudTicket" });
        var audioManager = SoundManager.Instance;
        audioManager.PlaySound("ButtonClick");
    }

    public void ReputationClicked()
    {
        if (!_profileEnabled)
        {
            return;
        }

        MenuManager.Instance.Show<SocialMenu>(new object[] { SocialMenuTab.Profile });

        var audioManager = SoundManager.Instance;
        audioManager.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Opens the leave-confirmation menu for the current table scene; any other scene does nothing.
    /// </summary>
    public void LeavePokerClicked()
    {
        var activeSceneName = SceneManager.GetActiveScene().name;
        Debug.Log("LeavePokerClicked activeSceneName= " + activeSceneName);

        switch (activeSceneName)
        {
            case "Poker":
                {
                    MenuManager.Instance.Show<LeavePokerMenu>();
                    break;
                }

            case "Blackjack":
                {
                    MenuManager.Instance.Show<LeaveBlackjackMenu>();
                    break;
                }

            case "Slots":
                {
                    MenuManager.Instance.Show<LeaveSlotsMenu>();
                    break;
                }

            default:
                break;
        }
    }

    public void FriendInviteClicked()
    {
        // Passes the failure callback first and the success callback second.
        Singleton<InternetConnection>.Instance.CheckConnection(ShowNoInternetConnectionMessage, OnInternetConnectionCheckedSuccess);
    }

    private void ShowNoInternetConnectionMessage()
    {
        Singleton<InternetConnection>.Instance.ShowNoInternetConnectionMessage();
    }

    private void OnInternetConnectionCheckedSuccess()
    {
        // The friends tab opens only when both a saved referral key exists and the player is
        // authenticated; otherwise the upsell popup opens.
        bool hasReferralOptions = Singleton<SaveAndLoadProxy>.Instance.HasKey("saveKeyReferFriend");
        bool hasAuthentication = Singleton<SocialManager>.Instance.HasAuthentication();
        if (hasReferralOptions && hasAuthentication)
        {
            MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Friends);
        }
        else
        {
            MenuManager.Instance.Show<FacebookUpsellPopupMenu>();
        }
    }

  public void OnShareClicked()
  {
    
  }

    public void ShowHamburgerMenu()
    {
        _hamburgerActive = true;

        // Killing the opposite tween by its id stops a quick close-then-open from running both
        // slides at once.
        DG.Tweening.DOTween.Kill("MoveHamburgerOut");

        // Shifts the open position left by half the safe-area x. For example, a safe-area x of 80
        // gives an anchored X of -40.
        float safeAreaAdjustment = Singleton<SafeAreaManager>.Instance.SafeArea.x / 2.0f;

        hamburgerMenu.DOAnchorPosX(0.0f - safeAreaAdjustment, 0.3f).SetId("MoveHamburgerIn");


        var audioManager = SoundManager.Instance;
        audioManager.PlaySound("ButtonClick");
        hamburgerBgClick.SetActive(true);

        GameEvents.HamburgerMenuActiveStateChanged(true);
    }

    public void HideHamburgerMenu()
    {
        _hamburgerActive = false;

        DG.Tweening.DOTween.Kill("MoveHamburgerIn");

        var audioManager = SoundManager.Instance;
        audioManager.PlaySound("OpenMenu");
        // 500 is the same closed X that HandleButtons uses in the table scenes.
        hamburgerMenu.DOAnchorPosX(500.0f, 0.3f).SetId("MoveHamburgerOut");
        hamburgerBgClick.SetActive(false);

        GameEvents.HamburgerMenuActiveStateChanged(false);
    }

    public void CloseMenuClicked()
    {
        // Hides the menu whose name FullScreenMenuOpened stored; after FullScreenMenuClosed the
        // stored name is empty.
        MenuManager.Instance.Hide(_fullscreenMenuName);

        var audioManager = SoundManager.Instance;
        audioManager.PlaySound("ButtonClick");
    }

    public void PokerRankingClicked()
    {
        SetChipLabelActive();
        MenuManager.Instance.Show<PokerRankingMenu>();
    }

    public void AdsClicked()
    {
        Singleton<AdManager>.Instance.ShowIncentivizedAd();

        SoundManager.Instance.PlaySound("ButtonClick");
    }

    public void SettingsClicked()
    {
        MenuManager.Instance.Show<SettingsMenu>();
    }

    public void ObjectiveClicked()
    {
        MenuManager.Instance.Show<ObjectiveMenu>();
    }

    public void HideMiniMenuButton()
    {
        // Calls OnClick on the MiniMenuButton component of the button made in Awake; the prefab
        // must carry that component.
        m_MiniMenuBoatButton.GetComponent<MiniMenuButton>().OnClick();
    }
}
