/*
 * Displays a social panel with up to three tab buttons over a set of content panels, either for
 * the local player or for another player passed in. Show reads the requested tab and optional
 * player data, then SetTabActive switches the visible panel, colors tab titles, shows or hides the
 * requests tab and tab lines, and calls the panel's Show. ClickedTab sends button presses down the
 * same path, while friend-request, leaderboard and login events act only while this menu is open.
 * OnDisable clears per-player state and raises OnSocialMenuClosed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SocialMenu : BaseMenu
{
    /// <summary>
    /// Raised from OnDisable each time the menu is disabled.
    /// </summary>
    public static Action OnSocialMenuClosed;

    /// <summary>
    /// The prefab at index i becomes the panel for the SocialMenuTab whose ordinal is i, so list
    /// order must follow the enum order.
    /// </summary>
    public List<GameObject> tabPrefabs = new List<GameObject>();
    public Transform    tabHolder;
    /// <summary>
    /// Indexed by SocialMenuContent.tabIndex: 0 profile, 1 friends, 2 requests; tabTitles uses the
    /// same indices.
    /// </summary>
    public List<GameObject> tabButtons = new List<GameObject>();
    /// <summary>
    /// ActivateTabLines turns two of these four line objects on according to the active tab index.
    /// </summary>
    public List<GameObject> tabLines_left = new List<GameObject>();
    public List<GameObject> tabLines_right = new List<GameObject>();

    public List<Text>   tabTitles = new List<Text>();

    public Color tabActiveColor;
    public Color tabInactiveColor;

    /// <summary>
    /// Instantiated panels indexed by SocialMenuTab ordinal, filled in Awake.
    /// </summary>
    private List<SocialMenuContent> _tabContent = new List<SocialMenuContent>();

    /// <summary>
    /// Null until the first SetTabActive and again after OnDisable, so the next Show never hits the
    /// same-tab early return.
    /// </summary>
    private SocialMenuContent _activeTab;
    /// <summary>
    /// Null means the local player's own profile; ClickedTab uses this to choose between local and
    /// other-player tab types.
    /// </summary>
    private PlayerItem m_PlayerItem = null;
    private Sprite m_Sprite = null;
    /// <summary>
    /// When true, the tab row is replaced by the add-friend button or pending text, and those are
    /// animated instead of the tabs.
    /// </summary>
    private bool m_IsFriendOfFriend = false;

    [SerializeField] private GameObject m_Header = default;
    [SerializeField] private Text m_PlayerName = default;

    [SerializeField] private Button m_AddFriendButton = default;
    [SerializeField] private GameObject m_PendingRequestText = default;

    [SerializeField] private GameObject m_FriendRequestsAlert = default;
    [SerializeField] private Text m_FriendRequestsText = default;

    /// <summary>
    /// Last tab requested through Show or ClickedTab, reused when friend requests change.
    /// </summary>
    private SocialMenuTab m_menuTab;

    private void Awake()
    {
        // Passing false to SetParent makes each panel take tabHolder's layout instead of keeping
        // its spawn position.
        _tabContent = new List<SocialMenuContent>();
        for (int i = 0; i < tabPrefabs.Count; i++)
        {
            _tabContent.Add(Instantiate(tabPrefabs[i]).GetComponent<SocialMenuContent>());
            _tabContent[i].transform.SetParent(tabHolder, false);
            _tabContent[i].SetType((SocialMenuTab)i);
        }

        // Subscribed here and removed in OnDestroy, so events arrive even while the menu is
        // hidden; each handler checks MenuManager before acting.
        FriendRequestManager.OnFriendRequestsUpdated += OnFriendRequestsUpdated;
        FriendManager.OnLeaderboardLoaded += OnLeaderboardLoaded;
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
    }

    /// <summary>
    /// Destroy SocialMenu
    /// </summary>
    private void OnDestroy()
    {
        FriendRequestManager.OnFriendRequestsUpdated -= OnFriendRequestsUpdated;
        FriendManager.OnLeaderboardLoaded -= OnLeaderboardLoaded;
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
    }

    public override void Show(params object[] args)
    {
        base.Show();
        string scene = SceneManager.GetActiveScene().name;
        if (scene == "Poker" || scene == "Blackjack" || scene == "Slots")
        {
            HUD.Instance.ShowTopLeftHud();
        }
        // Default title for the local player, replaced below when a PlayerItem is passed.
        m_PlayerName.text = LanguageManager.GetText("YOU").ToUpper();

        // args[0] must be a SocialMenuTab; the optional PlayerItem, Sprite and friend-of-friend
        // flag follow in that order.
        m_menuTab = (SocialMenuTab)args[0];

        // Cleared before reading optional arguments so a previous Show's player does not carry
        // over when fewer arguments are passed.
        m_PlayerItem = null;
        m_Sprite = null;
        m_IsFriendOfFriend = false;

        if (args.Length > 1)
        {
            m_PlayerItem = (PlayerItem)args[1];
            m_PlayerName.text = m_PlayerItem.displayName;
        }

        if (args.Length > 2)
        {
            m_Sprite = (Sprite)args[2];
        }

        if (args.Length > 3)
        {
            m_IsFriendOfFriend = (bool)args[3];
        }

        CheckAlertActivation();
        SetTabActive(m_menuTab);

        // Runs after SetTabActive re-enables the tab buttons, so they are shrunk to zero before
        // Animate grows them back.
        PrepareForAnimation();
        StartCoroutine(Animate());
    }

    private void CheckAlertActivation()
    {
        // Counts incoming requests only; sent requests do not affect the badge.
        m_FriendRequestsAlert.SetActive(FriendRequestManager.Instance.FriendRequestsList.Count > 0);
        if (m_FriendRequestsAlert.activeSelf)
        {
            m_FriendRequestsText.text = FriendRequestManager.Instance.FriendRequestsList.Count.ToString();
        }
    }

    private void TurnFriendTabOn(bool turnOn)
    {
        tabButtons[1].GetComponent<Button>().interactable = turnOn;
    }

    private void OnFriendRequestsUpdated()
    {
        if (MenuManager.Instance.MenuOpen("SocialMenu"))
        {
            CheckAlertActivation();
            // Profile and Friends are refreshed with forced true, which redraws tab visibility and
            // lines without calling the panel's Show again; other tabs take the normal path, which
            // returns early when already active.
            if (m_menuTab == SocialMenuTab.Profile || m_menuTab == SocialMenuTab.Friends)
            {
                SetTabActive(m_menuTab, true);
            }
            else
            {
                SetTabActive(m_menuTab);
            }

            ActivateTabLines();
        }
    }

    private void OnLeaderboardLoaded()
    {
        if (MenuManager.Instance.MenuOpen("SocialMenu"))
        {
            TurnFriendTabOn(true);
        }
    }

    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        switch (actionName)
        {
            case "facebookLogin":
                if (MenuManager.Instance.MenuOpen("SocialMenu"))
                {
                    // Made interactable again by OnLeaderboardLoaded or OnDisable.
                    TurnFriendTabOn(false);
                }
                break;
        }
    }

    /// <summary>
    /// Resets the content menu by killing tweens and trigerring the OnSocialMenuClosed
    /// </summary>
    private void OnDisable()
    {
        m_PlayerItem = null;
        _activeTab = null;
        // Resets the friends button so a login that disabled it does not stay in effect for the
        // next opening.
        TurnFriendTabOn(true);
        KillTweens();
        StopCoroutine(Animate());
        HUD.Instance.EnableProfileButton(true);
        if (OnSocialMenuClosed != null)
        {
            OnSocialMenuClosed();
        }
    }

    /// <summary>
    /// This function controls the display of the social menu
    /// </summary>
    private void SetTabActive(SocialMenuTab tab, bool forced = false)
    {
        if (!SocialManager.Instance.HasAuthentication())
        {
            // Without authentication a Friends request opens the upsell popup and returns before
            // any panel changes, so the current tab stays visible.
            if (tab == SocialMenuTab.Friends)
            {
                MenuManager.Instance.Show<FacebookUpsellPopupMenu>();
                return;
            }
        }

        // Hidden on every call, even before the same-tab return below; HideAllTabs shows them
        // again for friend-of-friend views.
        m_AddFriendButton.gameObject.SetActive(false);
        m_PendingRequestText.SetActive(false);

        if (!forced && _activeTab != null && _activeTab.tabType == tab) return;
        
        for (int i = 0; i < _tabContent.Count; i++)
        {
            // Only the panel whose index equals the tab ordinal stays active and becomes
            // _activeTab.
            if ((int)tab == i)
            {
                _tabContent[i].gameObject.SetActive(true);
                _activeTab = _tabContent[i];
            }
            else
            {
                _tabContent[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].SetActive(true);
            // Profile and FriendProfile share tabIndex 0 and Friends and FriendFriends share 1, so
            // the same title is highlighted for both variants.
            if (i == _activeTab.tabIndex)
            {
                tabTitles[i].color = tabActiveColor;
            }
            else
            {
                tabTitles[i].color = tabInactiveColor;
            }
        }

        // Must follow the loop above, which re-enabled every button; the requests button is hidden
        // when unauthenticated or when both request lists are empty.
        if (!SocialManager.Instance.HasAuthentication() || (FriendRequestManager.Instance.FriendRequestsList.Count == 0 && FriendRequestManager.Instance.SentRequestsList.Count == 0))
        {
            DisableRequestsTab();
        }

        // For active index 0 or 1 this turns back on the left line that DisableRequestsTab hid;
        // the requests button itself stays hidden.
        ActivateTabLines();

        // A forced call stops here, leaving the panel's content and the HUD profile button as they
        // were.
        if (forced) return;

        HUD.Instance.EnableProfileButton(true);
        switch(_activeTab.tabType)
        {
            case SocialMenuTab.Profile:
                m_PlayerItem = null;
                _activeTab.Show();
                HUD.Instance.EnableProfileButton(false);
                break;
            // The other player's profile receives player, sprite and flag, and never offers the
            // requests tab.
            case SocialMenuTab.FriendProfile:
                DisableRequestsTab();
                _activeTab.Show(m_PlayerItem, m_Sprite, m_IsFriendOfFriend);
                break;
            case SocialMenuTab.Friends:
                m_PlayerItem = null;
                _activeTab.Show();
                break;
            case SocialMenuTab.FriendFriends:
                DisableRequestsTab();
                _activeTab.Show(true, m_PlayerItem);
                break;
            case SocialMenuTab.Requests:
                _activeTab.Show();
                break;
        }

        // Hides the tabs just configured and shows the add-friend controls instead.
        if (m_IsFriendOfFriend)
        {
            HideAllTabs();
        }
    }

    /// <summary>
    /// Triggers when we click on the tab
    /// </summary>
    public void ClickedTab(int tabIndex)
    {
        // Button 0 maps to Profile or FriendProfile and 1 to Friends or FriendFriends, depending
        // on whether another player is viewed; 2 always maps to Requests.
        switch (tabIndex)
        {
            case 0:
                if (m_PlayerItem == null)
                {
                    m_menuTab = SocialMenuTab.Profile;
                    SetTabActive(m_menuTab);
                }
                else
                {
                    m_menuTab = SocialMenuTab.FriendProfile;
                    SetTabActive(m_menuTab);
                }
                break;
            case 1:
                if (m_PlayerItem == null)
                {
                    if (!SocialManager.Instance.HasAuthentication())
                    {
                        // m_menuTab is left unchanged because SetTabActive shows the upsell popup
                        // instead of switching.
                        SetTabActive(SocialMenuTab.Friends);
                    }
                    else
                    {
                        m_menuTab = SocialMenuTab.Friends;

                        SetTabActive(m_menuTab);
                    }
                }
                else
                {
                    m_menuTab = SocialMenuTab.FriendFriends;
                    SetTabActive(m_menuTab);
                }
                break;
            case 2:
                m_menuTab = SocialMenuTab.Requests;
                SetTabActive(m_menuTab);
                break;
        }
    }

    /// <summary>
    /// Send friend request
    /// </summary>
    public void AddFriendClicked()
    {
        // Needs m_PlayerItem, which is set only when Show received a player.
        FriendRequestManager.Instance.BackendSendFriendRequest(m_PlayerItem.id);
    }

    private void DisableForSteam()
    {
        tabLines_left[0].SetActive(false);
        tabLines_left[1].SetActive(false);
        tabLines_right[0].SetActive(false);
        tabLines_right[1].SetActive(false);

        tabButtons[1].SetActive(false);
        tabButtons[2].SetActive(false);
    }

    private void DisableRequestsTab()
    {
        tabLines_left[1].SetActive(false);
        tabButtons[2].SetActive(false);
    }

    /// <summary>
    /// Activates the tab lines around the given tab button
    /// </summary>
    private void ActivateTabLines()
    {
        switch (_activeTab.tabIndex)
        {
            case 0:
                tabLines_left[0].SetActive(true);
                tabLines_left[1].SetActive(true);
                tabLines_right[0].SetActive(false);
                tabLines_right[1].SetActive(false);
                break;

            case 1:
                tabLines_left[0].SetActive(false);
                tabLines_left[1].SetActive(true);
                tabLines_right[0].SetActive(true);
                tabLines_right[1].SetActive(false);
                break;

            case 2:
                tabLines_left[0].SetActive(false);
                tabLines_left[1].SetActive(false);
                tabLines_right[0].SetActive(true);
                tabLines_right[1].SetActive(true);
                break;
        }
    }

    private void HideAllTabs()
    {
        tabLines_left[0].SetActive(false);
        tabLines_left[1].SetActive(false);
        tabLines_right[0].SetActive(false);
        tabLines_right[1].SetActive(false);

        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].SetActive(false);
        }

        // m_PlayerItem is set here, since the flag comes from args[3] only when args[1] is
        // present.
        if (m_PlayerItem.isUserFriend == false)
        {
            m_AddFriendButton.gameObject.SetActive(true);
            m_PendingRequestText.SetActive(false);

            // Declined is checked first, so a declined request shows neither control; a sent one
            // shows only the pending text.
            if (FriendRequestManager.Instance.IsRequestDeclined(m_PlayerItem.id))
            {
                m_AddFriendButton.gameObject.SetActive(false);
            }
            else if (FriendRequestManager.Instance.IsRequestSent(m_PlayerItem.id))
            {
                m_AddFriendButton.gameObject.SetActive(false);
                m_PendingRequestText.SetActive(true);
            }
        }
        else
        {
            m_AddFriendButton.gameObject.SetActive(false);
            m_PendingRequestText.SetActive(false);
        }
    }

    private void PrepareForAnimation()
    {
        m_Header.transform.localScale = Vector3.zero;
        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].transform.localScale = Vector3.zero;
        }

        // The add-friend controls are animated, and so shrunk, only in friend-of-friend mode.
        if(m_IsFriendOfFriend)
        {
            m_AddFriendButton.transform.localScale = Vector3.zero;
            m_PendingRequestText.transform.localScale = Vector3.zero;
        }
    }

    private void KillTweens()
    {
        m_Header.transform.DOKill();
        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].transform.DOKill();
        }

        if (m_IsFriendOfFriend)
        {
            m_AddFriendButton.transform.DOKill();
            m_PendingRequestText.transform.DOKill();
        }
    }

    /// <summary>
    /// Common animation of social menu
    /// </summary>
    private IEnumerator Animate()
    {
        // The header grows over 0.33 s and the 0.35 s wait lets it finish first.
        m_Header.transform.DOScale(1f, 0.33f);
        yield return new WaitForSeconds(0.35f);

        if(m_IsFriendOfFriend)
        {
            // The add-friend controls appear about 1.35 s after the coroutine starts.
            yield return new WaitForSeconds(1f);
            m_AddFriendButton.transform.DOScale(1f, 0.33f);
            m_PendingRequestText.transform.DOScale(1f, 0.33f);
        }
        else
        {
            // Buttons start 0.1 s apart; with three buttons they begin at 0.35, 0.45 and 0.55 s.
            for (int i = 0; i < tabButtons.Count; i++)
            {
                tabButtons[i].transform.DOScale(1f, 0.33f);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
