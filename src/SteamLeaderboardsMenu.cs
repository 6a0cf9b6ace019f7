/*
 * Shows Steam leaderboards with a row for the local user and a list of entries. Show clears old
 * rows, highlights the chip-stack tab and, after scale-in animations, fetches that board;
 * FetchLeaderboardWithID asks EasySteamLeaderboards for ranks 1 to 20 behind a loader overlay. A
 * successful result is cached in m_LbCache and listed by the current Global or Friends filter
 * through a coroutine adding one animated row at a time; a filter change reuses the cache without
 * a new fetch. Failures clear the list and may show an error text.
 */
using System.Collections;
using DG.Tweening;
using EasySteamLeaderboard;
using UnityEngine;
using UnityEngine.UI;

public class SteamLeaderboardsMenu : BaseMenu
{
    [SerializeField]
    private GameObject m_EntriesContainer;
    [SerializeField]
    private GameObject m_EntryPrefab;
    [SerializeField]
    private ESL_LeaderboardEntryUI m_YourEntryUI;
    
    /// <summary>
    /// Chooses which entry list of the cached board is shown; changed only through the filter
    /// selector event.
    /// </summary>
    private ESL_LeaderboardUI.LeaderboardFilter m_CurrentFilter;
    /// <summary>
    /// Last successfully fetched board; until the first success, filter changes only store the
    /// filter.
    /// </summary>
    private ESL_Leaderboard m_LbCache;

    public Text errorMessageText;
    
    [Header("Stuff for animation")]
    public CanvasGroup leaderBoardNamesCanvasGroup;
    public GameObject[] leaderBoardNames;
    /// <summary>
    /// Name of the board shown or being fetched; cleared on Hide so the next Show fetches again
    /// instead of being skipped as the same board.
    /// </summary>
    private string m_currentLeaderboard;
    /// <summary>
    /// Handle of the running listing, kept so a new listing can stop the old one before it adds
    /// more rows.
    /// </summary>
    private Coroutine populateEntries;
    /// <summary>
    /// Rows created by PopulateEntries, held here so ResetUI can kill their tweens and destroy
    /// them.
    /// </summary>
    private System.Collections.Generic.List<GameObject> m_EntriesObjs = new System.Collections.Generic.List<GameObject>();

    [Header("Button toggles")]
    public GameObject[] ActiveInactiveHighestChips = new GameObject[2];
    public GameObject[] ActiveInactiveWinStreak = new GameObject[2];
    public GameObject[] ActiveInactiveBustedPlayers = new GameObject[2];

    private void Start()
    {
        SetUserDefaultStats();
    }

    public override void Show(params object[] args)
    {
        ResetUI();
        base.Show();
        SetTopButtons("LB_HIGHEST_CHIPSTACK");
        StartCoroutine(ShowRoutine());
    }

    public override void Hide()
    {
        m_currentLeaderboard = string.Empty;
        base.Hide();
        ResetUI();
        HideAll();
    }

    IEnumerator ShowRoutine()
    {
        // Tabs and the user row scale in 0.1 s after showing, and the fetch starts once their 0.5
        // s tween has finished.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < leaderBoardNames.Length; i++)
        {
            leaderBoardNames[i].transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
        m_YourEntryUI.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.5f);
        FetchLeaderboardByName("LB_HIGHEST_CHIPSTACK");
    }

    private void HideAll()
    {
        m_YourEntryUI.transform.DOScale(0, 0.5f).SetEase(Ease.OutBack);
        for (int i = 0; i < leaderBoardNames.Length; i++)
        {
            // Tabs snap to zero scale at once so the next ShowRoutine can scale them back in,
            // while the user row shrinks over 0.5 s.
            leaderBoardNames[i].transform.DOScale(0, 0);
        }
    }

    void OnEnable()
    {
        ESL_LeaderboardFilterSelector.onFilterSelected += ESL_LeaderboardFilterSelector_onFilterSelected;
    }

    void OnDisable()
    {
        ESL_LeaderboardFilterSelector.onFilterSelected -= ESL_LeaderboardFilterSelector_onFilterSelected;
    }

    void SetUserDefaultStats()
    {
        m_YourEntryUI.Initialize("YOU", -1, "-", VELTEREL_ESL_Singleton<ESL_Manager>.Instance.GetAvatar(Steamworks.SteamUser.GetSteamID()));
    }

    void ESL_LeaderboardFilterSelector_onFilterSelected(ESL_LeaderboardUI.LeaderboardFilter filter)
    {
        // Reselecting the same filter does nothing; without a cached board the filter is only
        // stored and used after the next successful fetch.
        if (filter != m_CurrentFilter)
        {
            m_CurrentFilter = filter;
            if (m_LbCache != null)
            {
                PopulateEntriedBasedOnFilter();
                SetTopButtons(m_LbCache.ID);
            }
        }
    }

    void PopulateEntriedBasedOnFilter()
    {
        if (populateEntries != null)
        {
            StopCoroutine(populateEntries);
        }

        // StartCoroutine needs an active object, so an inactive menu only stops the old listing.
        if (!gameObject.activeSelf)
            return;

        if (m_CurrentFilter == ESL_LeaderboardUI.LeaderboardFilter.Global)
        {
            populateEntries = StartCoroutine(PopulateEntries(m_LbCache.GlobalEntries));
        }
        else if (m_CurrentFilter == ESL_LeaderboardUI.LeaderboardFilter.Friends)
        {
            populateEntries = StartCoroutine(PopulateEntries(m_LbCache.FriendsEntries));
        }
    }

    IEnumerator PopulateEntries(System.Collections.Generic.List<ESL_LeaderboardEntry> entries)
    {
        ResetUI();
        // The user row takes rank, score and avatar from the board's own entry for the Steam user,
        // whichever filter is shown.
        m_YourEntryUI.Initialize(
              "YOU",
              m_LbCache.SteamUserEntry.GlobalRank,
              m_LbCache.SteamUserEntry.Score,
              m_LbCache.SteamUserEntry.PlayerAvatar
              );

        Debug.Log(entries.Count);

        for (int i = 0; i < entries.Count; i++)
        {
            // Each row waits a short delay and one frame after it, so rows appear one after
            // another and can be stopped midway.
            yield return new WaitForSeconds(0.003f);
            GameObject entry = Instantiate(m_EntryPrefab, m_EntriesContainer.transform, false);
            ESL_LeaderboardEntryUI entryUI = entry.GetComponent<ESL_LeaderboardEntryUI>();
            //Global
            if (m_CurrentFilter == ESL_LeaderboardUI.LeaderboardFilter.Global)
            {
                entryUI.Initialize(entries[i]);
            }
            //Friends
            else if (m_CurrentFilter == ESL_LeaderboardUI.LeaderboardFilter.Friends)
            {
                // Friends rows are numbered by list position (i + 1) instead of their global rank.
                entryUI.Initialize(entries[i].PlayerName, i + 1, entries[i].Score, entries[i].PlayerAvatar);
            }

            // The user's own row is recognised by matching name, global rank and score, then
            // relabelled YOU and highlighted.
            if (entries[i].PlayerName == m_LbCache.SteamUserEntry.PlayerName && entries[i].GlobalRank == m_LbCache.SteamUserEntry.GlobalRank && entries[i].Score == m_LbCache.SteamUserEntry.Score)
            {
                entryUI.PlayerNameText.text = "YOU";
                entryUI.UserBackground.gameObject.SetActive(true);
            }
            else
            {
                entryUI.UserBackground.gameObject.SetActive(false);
            }

            entry.transform.localScale = new Vector2(0.0f, 0.0f);
            entry.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
            
            m_EntriesObjs.Add(entry);
            yield return null;
        }

    }

    void ResetUI()
    {
        for (int i = 0; i < m_EntriesObjs.Count; i++)
        {
            // Tweens are killed before destroying, so none keeps running on a destroyed transform.
            m_EntriesObjs[i].transform.DOKill();
            Destroy(m_EntriesObjs[i]);
        }
        m_EntriesObjs.Clear();
        m_YourEntryUI.Reset();

        errorMessageText.gameObject.SetActive(false);
    }

    public void FetchLeaderboardByName(string leaderboardName){
        Debug.Log("Fetch " + leaderboardName);
        if (m_currentLeaderboard == leaderboardName)
        {
            return;
        }

        m_currentLeaderboard = leaderboardName;
        SetTopButtons(leaderboardName);
        FetchLeaderboardWithID(leaderboardName, 1, 20);
    }

    void SetTopButtons(string leaderboardName)
    {
        // Exactly one tab pair shows its active object; an unknown name leaves the tabs unchanged.
        switch (leaderboardName)
        {
            case "LB_HIGHEST_CHIPSTACK":
                ActiveInactiveHighestChips[0].SetActive(true);
                ActiveInactiveHighestChips[1].SetActive(false);
                ActiveInactiveBustedPlayers[0].SetActive(false);
                ActiveInactiveBustedPlayers[1].SetActive(true);
                ActiveInactiveWinStreak[0].SetActive(false);
                ActiveInactiveWinStreak[1].SetActive(true);
                break;
            case "LB_TOURNAMENT_WIN_STREAK":
                ActiveInactiveHighestChips[0].SetActive(false);
                ActiveInactiveHighestChips[1].SetActive(true);
                ActiveInactiveBustedPlayers[0].SetActive(false);
                ActiveInactiveBustedPlayers[1].SetActive(true);
                ActiveInactiveWinStreak[0].SetActive(true);
                ActiveInactiveWinStreak[1].SetActive(false);
                break;
            case "LB_BUSTED_PLAYERS":
                ActiveInactiveHighestChips[0].SetActive(false);
                ActiveInactiveHighestChips[1].SetActive(true);
                ActiveInactiveBustedPlayers[0].SetActive(true);
                ActiveInactiveBustedPlayers[1].SetActive(false);
                ActiveInactiveWinStreak[0].SetActive(false);
                ActiveInactiveWinStreak[1].SetActive(true);
                break;
        }
    }

    void FetchLeaderboardWithID(string lbid, int startRange, int endRange)
    {
        MenuManager.Instance.Show("LoaderOverlay", null);
        EasySteamLeaderboards.Instance.GetLeaderboard(lbid, (result) => 
        {
            Debug.Log("Fetched " + lbid + " with state: " + result.resultCode);
            if(result.resultCode == ESL_ResultCode.Success)
            {
                // The result replaces the cache and is listed under the current filter; the
                // overlay closes once the listing has started.
                m_LbCache = result;
                PopulateEntriedBasedOnFilter();
                MenuManager.Instance.Hide("LoaderOverlay");
            }
            else
            {
                // Stops any listing or show routine still running and clears rows so no stale
                // board stays visible; only not-initialized and timed-out codes show a message,
                // other failures leave an empty list.
                StopAllCoroutines();
                ResetUI();
                if(result.resultCode == ESL_ResultCode.SteamworksNotInitialized)
                {
                    errorMessageText.text = LanguageManager.GetText("COULD_NOT_CONNECT_TO_STEAM").ToUpper();
                    errorMessageText.gameObject.SetActive(true);
                }
                else if(result.resultCode == ESL_ResultCode.TimedOut)
                {
                    errorMessageText.text = LanguageManager.GetText("TIMED_OUT_LEADERBOARD_FETCH").ToUpper();
                    errorMessageText.gameObject.SetActive(true);
                }
                MenuManager.Instance.Hide("LoaderOverlay");
            }
            
        }, startRange, endRange);
	}
}
