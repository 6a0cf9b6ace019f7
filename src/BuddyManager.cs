/*
 * Decides when the game shows one-time buddy tip messages and saves how often each tip has been
 * shown. Init subscribes to game events and loads the saved state. Each handler checks its own
 * conditions and calls ShowTip. ShowTip lets through one tip until the flag is cleared again,
 * counts the showing, turns the tip off at its maximum, saves, and queues a personal message with
 * its buttons. The _tips table is the shared state; SaveTips writes it, with the lost-match
 * tracker, as JSON under one key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuddyManager : Singleton<BuddyManager>
{
    public int buddyIndex;
    public NotoriousPlayer buddy;

    /// <summary>
    /// Set by the first ShowTip call, before ShowTip checks whether the tip is active. While it is
    /// true, every later ShowTip returns at once. OnTournamentStart or the X key clears it, so
    /// between those points at most one tip is shown.
    /// </summary>
    private bool _tipAlreadyShown;
    /// <summary>
    /// Holds the saved copy of the tips and the consecutive-loss tracker. It stays null until
    /// LoadTips runs, and SaveTips and CheckShowingTip both dereference it, so Init must run first.
    /// </summary>
    private BuddyTipSave _saveData;

    /// <summary>
    /// Lookup table for every tip that ShowTip can show. Each entry's id must equal its key,
    /// because LoadTips matches saved tips through tip.id. Every entry here has showCountMax 1, so
    /// one showing turns it off. The two CLICKED_SPOT ids have no entry in this table.
    /// </summary>
    private Dictionary<BuddyTipId, BuddyTip> _tips = new Dictionary<BuddyTipId, BuddyTip>
    {
        { BuddyTipId.INTRO, new BuddyTip{ id = BuddyTipId.INTRO, messageKey = "BUDDYINTRO_1", showCountMax = 1 } },
        { BuddyTipId.LOST_FIRST_MATCH, new BuddyTip{ id = BuddyTipId.LOST_FIRST_MATCH, messageKey = "BUDDYTIP_LOST_FIRST_MATCH", showCountMax = 1 } },
        { BuddyTipId.NOT_ENOUGH_REPUTATION, new BuddyTip{ id = BuddyTipId.NOT_ENOUGH_REPUTATION, messageKey = "BUDDYTIP_NOT_HIGH_ENOUGH_LEVEL", showCountMax = 1, messageAction = "statusSymbolMenu" } },
        { BuddyTipId.NOT_ENOUGH_REPUTATION_2, new BuddyTip{ id = BuddyTipId.NOT_ENOUGH_REPUTATION_2, messageKey = "BUDDYTIP_NOT_HIGH_ENOUGH_LEVEL_2", showCountMax = 1, messageAction = "statusSymbolMenu" } },
        { BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS, new BuddyTip{ id = BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS, messageKey = "BUDDYTIP_CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS", showCountMax = 1, messageAction = "statusSymbolMenu" } },
        { BuddyTipId.REPLAY_BRONZE_AND_SILVER, new BuddyTip{ id = BuddyTipId.REPLAY_BRONZE_AND_SILVER, messageKey = "BUDDYTIP_REPLAY_BRONZE_AND_SILVER", showCountMax = 1 } },
        { BuddyTipId.BOUGHT_STATUSSYMBOLS, new BuddyTip{ id = BuddyTipId.BOUGHT_STATUSSYMBOLS, messageKey = "BUDDYTIP_BOUGHT_STATUSSYMBOLS", showCountMax = 1 } },
        { BuddyTipId.WON_TOURNAMENT_1, new BuddyTip{ id = BuddyTipId.WON_TOURNAMENT_1, messageKey = "BUDDYTIP_WON_TOURNAMENT_1", showCountMax = 1 } },
        { BuddyTipId.WON_TOURNAMENT_2, new BuddyTip{ id = BuddyTipId.WON_TOURNAMENT_2, messageKey = "BUDDYTIP_WON_TOURNAMENT_2", showCountMax = 1 } },
        { BuddyTipId.WON_TOURNAMENT_3, new BuddyTip{ id = BuddyTipId.WON_TOURNAMENT_3, messageKey = "BUDDYTIP_WON_TOURNAMENT_3", showCountMax = 1 } },
        { BuddyTipId.LOST_TOURNAMENT, new BuddyTip{ id = BuddyTipId.LOST_TOURNAMENT, messageKey = "BUDDYTIP_LOST_TOURNAMENT", showCountMax = 1 } },
        { BuddyTipId.UNLOCK_CITY_RIODEJANEIRO, new BuddyTip{ id = BuddyTipId.UNLOCK_CITY_RIODEJANEIRO, messageKey = "BUDDYTIP_UNLOCK_CITY_RIODEJANEIRO", showCountMax = 1 } },
        { BuddyTipId.UNLOCK_CITY_SAOPAULO, new BuddyTip{ id = BuddyTipId.UNLOCK_CITY_SAOPAULO, messageKey = "BUDDYTIP_UNLOCK_CITY_SAOPAULO", showCountMax = 1 } },
        { BuddyTipId.UNLOCK_CITY_LONDON, new BuddyTip{ id = BuddyTipId.UNLOCK_CITY_LONDON, messageKey = "BUDDYTIP_UNLOCK_CITY_LONDON", showCountMax = 1 } },
        { BuddyTipId.UNLOCK_CITY_MONACO, new BuddyTip{ id = BuddyTipId.UNLOCK_CITY_MONACO, messageKey = "BUDDYTIP_UNLOCK_CITY_MONACO", showCountMax = 1 } },
        { BuddyTipId.UNLOCK_CITY_MACAU, new BuddyTip{ id = BuddyTipId.UNLOCK_CITY_MACAU, messageKey = "BUDDYTIP_UNLOCK_CITY_MACAU", showCountMax = 1 } },
        { BuddyTipId.UNLOCK_CITY_PERTH, new BuddyTip{ id = BuddyTipId.UNLOCK_CITY_PERTH, messageKey = "BUDDYTIP_UNLOCK_CITY_PERTH", showCountMax = 1 } },
        { BuddyTipId.UNLOCK_CITY_SYDNEY, new BuddyTip{ id = BuddyTipId.UNLOCK_CITY_SYDNEY, messageKey = "BUDDYTIP_UNLOCK_CITY_SYDNEY", showCountMax = 1 } },
        { BuddyTipId.UNLOCK_CITY_LOSANGELES, new BuddyTip{ id = BuddyTipId.UNLOCK_CITY_LOSANGELES, messageKey = "BUDDYTIP_UNLOCK_CITY_LOSANGELES", showCountMax = 1 } },
        { BuddyTipId.UNLOCK_CITY_LASVEGAS, new BuddyTip{ id = BuddyTipId.UNLOCK_CITY_LASVEGAS, messageKey = "BUDDYTIP_UNLOCK_CITY_LASVEGAS", showCountMax = 1 } },
    };

    /// <summary>
    /// Read only by LoadTips when no "buddyTips" save exists. For each id listed here, a tip saved
    /// on its own under the id's name has its showCount and active copied into the matching _tips
    /// entry. Ids without a _tips entry are skipped.
    /// </summary>
    private List<BuddyTip> _buddyTips = new List<BuddyTip> {
        new BuddyTip{ id = BuddyTipId.LOST_FIRST_MATCH, showCountMax = 1 }
        , new BuddyTip{ id = BuddyTipId.NOT_ENOUGH_REPUTATION, showCountMax = 1, messageAction = "statusSymbolMenu" }
        , new BuddyTip{ id = BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS, showCountMax = 1, messageAction = "statusSymbolMenu" }
        , new BuddyTip{ id = BuddyTipId.CLICKED_SPOT_REQUIRES_TICKET, showCountMax = 1, messageAction = "notoriousMenu"}
        , new BuddyTip{ id = BuddyTipId.CLICKED_SPOT_HAS_REPUTATIONLOCK, showCountMax = 1, messageAction = "statusSymbolMenu"}
        , new BuddyTip{ id = BuddyTipId.REPLAY_BRONZE_AND_SILVER, showCountMax = 1 }
    };

    /// <summary>
    /// Handlers read _tips values restored by LoadTips, and they read _saveData, which LoadTips
    /// creates. OnDestroy removes each subscription made here.
    /// </summary>
    public void Init()
    {
        MatchManager.OnMatchPlayed += OnMatchPlayed;
        GameEvents.OnTournamentStart += OnTournamentStart;
        MapEvents.OnIntroCompleted += OnIntroCompleted;
        StatusSymbolManager.OnCategoryCompleted += OnCategoryCompleted;
        MapEvents.OnCometReachedTarget += OnCometReachedTarget;
        BaseMenu.OnMenuOpened += OnMenuOpened;
        InputManager.OnKeyDownInput += OnInput;

        LoadTips();
    }

    /// <summary>
    /// Removes the same seven static event handlers that Init added. Without this, the static
    /// events would keep referencing and calling into this destroyed object.
    /// </summary>
    public override void OnDestroy()
    {
        MatchManager.OnMatchPlayed -= OnMatchPlayed;
        GameEvents.OnTournamentStart -= OnTournamentStart;
        MapEvents.OnIntroCompleted -= OnIntroCompleted;
        StatusSymbolManager.OnCategoryCompleted -= OnCategoryCompleted;
        MapEvents.OnCometReachedTarget -= OnCometReachedTarget;
        BaseMenu.OnMenuOpened -= OnMenuOpened;
        InputManager.OnKeyDownInput -= OnInput;
    }

    /// <summary>
    /// Loads saved state over the in-memory table. Ids that are not in the save keep their current
    /// values, because LoadTips only overwrites the ids it finds.
    /// </summary>
    public void Reset()
    {
        LoadTips();
    }

    private void Start()
    {
        buddy.notoriousListPosition = -1;
    }

    /// <summary>
    /// Pressing X forces the Las Vegas unlock tip. It clears the gate, resets that tip's count and
    /// active flag, and shows the tip for the LASVEGAS spot. This skips the cluster and notorious
    /// checks in OnCometReachedTarget. ShowTip then turns the tip off again and saves.
    /// </summary>
    private void OnInput(KeyCode key)
    {
        if (key == KeyCode.X)
        {
            _tipAlreadyShown = false;
            Spot spot = WorldManager.Instance.GetSpot("LASVEGAS");
            _tips[BuddyTipId.UNLOCK_CITY_LASVEGAS].showCount = 0;
            _tips[BuddyTipId.UNLOCK_CITY_LASVEGAS].active = true;
            ShowTip(BuddyTipId.UNLOCK_CITY_LASVEGAS, spot);
        }
    }

    /// <summary>
    /// Reopens the one-tip gate, so the next qualifying event in this tournament can show a tip.
    /// </summary>
    private void OnTournamentStart(MatchInfo obj)
    {
        _tipAlreadyShown = false;
    }

    private void OnIntroCompleted()
    {
        // The Intro coroutine waits 0.5 s before showing the intro tip. That tip's PLAY button
        // opens the MIAMI spot.
        StartCoroutine(Intro());
    }

    private IEnumerator Intro()
    {
        yield return new WaitForSeconds(0.5f);
        ShowTip(BuddyTipId.INTRO);
    }

    private void OnMatchPlayed(object sender, MatchResultEventArgs e)
    {
        MatchResult matchResult = e.matchResult;

        if (matchResult == null)
        {
            return;
        }

        // Runs as a coroutine so that its 0.4 s wait does not hold up the event. Null results were
        // already dropped above.
        StartCoroutine(CheckShowingTip(e.matchResult));
    }

    /// <summary>
    /// Shows a city's unlock tip when a comet reaches that city's spot while the spot is unlocked.
    /// The spot is passed so that ShowTip can send its spotId as secondary text. Nothing happens in
    /// CLUSTER1, with no active cluster, or when the last played match was on a notorious spot.
    /// </summary>
    private void OnCometReachedTarget(Comet comet, Spot spot)
    {
        if (WorldManager.Instance.GetActiveCluster() == ClusterID.CLUSTER1 || WorldManager.Instance.GetActiveCluster() == ClusterID.NONE)
            return;

        if (WorldManager.Instance.IsSpotIdNotorious(GameManager.Instance.LastPlayedMatch))
            return;

        if ( spot.state == SpotState.Unlocked)
        {
            // The active check in each case matters: ShowTip sets the gate even for an inactive
            // tip, and this check stops a used-up city tip from blocking other tips. Spot ids not
            // listed here show nothing.
            switch (spot.spotId)
            {
                // city spot is reached
                case "RIODEJANEIRO":
                    if (_tips[BuddyTipId.UNLOCK_CITY_RIODEJANEIRO].active)
                        ShowTip(BuddyTipId.UNLOCK_CITY_RIODEJANEIRO, spot);
                    break;
                case "SAOPAULO":
                    if (_tips[BuddyTipId.UNLOCK_CITY_SAOPAULO].active)
                        ShowTip(BuddyTipId.UNLOCK_CITY_SAOPAULO, spot);
                    break;
                case "LONDON":
                    if (_tips[BuddyTipId.UNLOCK_CITY_LONDON].active)
                        ShowTip(BuddyTipId.UNLOCK_CITY_LONDON, spot);
                    break;
                case "MONACO":
                    if (_tips[BuddyTipId.UNLOCK_CITY_MONACO].active)
                        ShowTip(BuddyTipId.UNLOCK_CITY_MONACO, spot);
                    break;
                case "MACAU":
                    if (_tips[BuddyTipId.UNLOCK_CITY_MACAU].active)
                        ShowTip(BuddyTipId.UNLOCK_CITY_MACAU, spot);
                    break;
                case "PERTH":
                    if (_tips[BuddyTipId.UNLOCK_CITY_PERTH].active)
                        ShowTip(BuddyTipId.UNLOCK_CITY_PERTH, spot);
                    break;
                case "SYDNEY":
                    if (_tips[BuddyTipId.UNLOCK_CITY_SYDNEY].active)
                        ShowTip(BuddyTipId.UNLOCK_CITY_SYDNEY, spot);
                    break;
                case "LOSANGELES":
                    if (_tips[BuddyTipId.UNLOCK_CITY_LOSANGELES].active)
                        ShowTip(BuddyTipId.UNLOCK_CITY_LOSANGELES, spot);
                    break;
                case "LASVEGAS":
                    if (_tips[BuddyTipId.UNLOCK_CITY_LASVEGAS].active)
                        ShowTip(BuddyTipId.UNLOCK_CITY_LASVEGAS, spot);
                    break;
            }
        }
    }

    /// <summary>
    /// Shows only outside CLUSTER1 and NONE. A category completed while in CLUSTER1 leaves the tip
    /// active for a later completion.
    /// </summary>
    private void OnCategoryCompleted(StatusSymbolCategory category)
    {
        if (!_tips[BuddyTipId.BOUGHT_STATUSSYMBOLS].active)
        {
            return;
        }

        if (WorldManager.Instance.GetActiveCluster() != ClusterID.CLUSTER1 && WorldManager.Instance.GetActiveCluster() != ClusterID.NONE)
        {
            ShowTip(BuddyTipId.BOUGHT_STATUSSYMBOLS);
        }
    }

    /// <summary>
    /// Returns the _tips entry for id, or null if there is none. Each pass of the loop checks the
    /// same key, so the result equals one ContainsKey lookup; an empty table returns null.
    /// </summary>
    private BuddyTip GetTip(BuddyTipId id)
    {
        for (int i = 0; i < _tips.Count; i++)
        {
            if (_tips.ContainsKey(id))
            {
                return _tips[id];
            }
        }

        return null;
    }

    /// <summary>
    /// Rebuilds _saveData.tips from every _tips entry. It then writes the whole wrapper, including
    /// the lost-match streak, as JSON under "buddyTips".
    /// </summary>
    private void SaveTips()
    {
        _saveData.tips = new List<BuddyTip>();

        foreach (KeyValuePair<BuddyTipId, BuddyTip> t in _tips)
        {
            _saveData.tips.Add(t.Value);
        }

        string json = JsonUtility.ToJson(_saveData);
        Singleton<SaveAndLoadProxy>.Instance.Save("buddyTips", json);
    }

    /// <summary>
    /// When the "buddyTips" save exists, copies showCount, active and shownInMenu into the matching
    /// _tips entries. messageKey, showCountMax and messageAction always come from the table in
    /// code, and saved ids with no entry are ignored. With no save, it builds a new wrapper, takes
    /// per-id saved values for the ids in _buddyTips, and saves at once, so later loads take the
    /// first branch.
    /// </summary>
    private void LoadTips()
    {
        string json = Singleton<SaveAndLoadProxy>.Instance.Load("buddyTips");

        if (!string.IsNullOrEmpty(json))
        {
            _saveData = JsonUtility.FromJson<BuddyTipSave>(json);

            for (int i = 0; i < _saveData.tips.Count; i++)
            {
                BuddyTip tip = _saveData.tips[i];

                if (_tips.ContainsKey(tip.id))
                {
                    _tips[tip.id].showCount = tip.showCount;
                    _tips[tip.id].active = tip.active;
                    _tips[tip.id].shownInMenu = tip.shownInMenu;
                }
            }
        }
        else
        {
            _saveData = new BuddyTipSave();

            for (int i = 0; i < _buddyTips.Count; i++)
            {
                BuddyTip tip = _buddyTips[i];

                if (Singleton<SaveAndLoadProxy>.Instance.HasKey(tip.id.ToString()))
                {
                    string js = Singleton<SaveAndLoadProxy>.Instance.Load(tip.id.ToString());
                    BuddyTip tp = JsonUtility.FromJson<BuddyTip>(js);

                    if (_tips.ContainsKey(tip.id))
                    {
                        _tips[tip.id].showCount = tp.showCount;
                        _tips[tip.id].active = tp.active;
                    }
                }
            }

            SaveTips();
        }
    }

    /// <summary>
    /// Picks at most one match-result tip, in priority order. After a win: the replay tip, then the
    /// not-enough-level tip, then the periodic won-tournament tip. After a loss: the third loss in
    /// a row on the same spot. Last comes the can-afford tip. Any tip shown ends the coroutine.
    /// </summary>
    private IEnumerator CheckShowingTip(MatchResult matchResult)
    {
        if (string.IsNullOrEmpty(matchResult.spotId))
        {
            yield break;
        }

        // State is read after this wait. An empty spotId has already ended the coroutine.
        yield return new WaitForSeconds(0.4f);

        if (matchResult.spotId.Contains("DAILYCHALLENGE"))
        {
            yield break;
        }

        Spot spot = WorldManager.Instance.GetSpot(matchResult.spotId);

        // Notorious, daily challenge and main spots never produce tips here.
        if((spot != null && (spot.spotType == SpotType.NotoriousSpot || spot.spotType == SpotType.DailyChallengeSpot)) || spot.spotType == SpotType.MainSpot)
        {
            yield break;
        }

        // A win means a top-3 place on tournament spots and first place on any other spot.
        if (CheckMatchWon(spot, matchResult.placeNumber))
        {
            // Replay bronze / silver place
            if (_tips[BuddyTipId.REPLAY_BRONZE_AND_SILVER].active && matchResult.placeNumber != 1 && Singleton<Statistics>.Instance.data.totalMatchesPlayed > 4)
            {
                // Needs a placing other than first and more than 4 matches played. For example,
                // 2nd on a tournament spot counts as a win and lands here. The spot is passed so
                // that the REPLAY button can reopen it.
                ShowTip(BuddyTipId.REPLAY_BRONZE_AND_SILVER, spot);
                yield break;
            }

            // Not enough reputation
            if (CheckEnoughLevel() == false && Singleton<Statistics>.Instance.data.totalMatchesPlayed > 5)
            {
                // Reached only when some unlocked spot needs a higher user level than the player
                // has, after more than 5 matches. The first variant needs the spot to be in
                // CLUSTER1; the second accepts any cluster except NONE. So once the first variant
                // is used, a CLUSTER1 win can still show the second.
                if (_tips[BuddyTipId.NOT_ENOUGH_REPUTATION].active && spot.clusterId == ClusterID.CLUSTER1)
                {
                    ShowTip(BuddyTipId.NOT_ENOUGH_REPUTATION);
                    yield break;
                }

                if (_tips[BuddyTipId.NOT_ENOUGH_REPUTATION_2].active && spot.clusterId != ClusterID.NONE)
                {
                    ShowTip(BuddyTipId.NOT_ENOUGH_REPUTATION_2);
                    yield break;
                }
            }

            // Won tournament more than 5x
            if (spot.clusterId != ClusterID.CLUSTER1 && spot.clusterId != ClusterID.NONE && WorldManager.Instance.GetClusterProgress(spot.clusterId) >= 0.1f && Singleton<Statistics>.Instance.data.totalMatchesWon % 6 == 0)
            {
                // Reached when totalMatchesWon is a multiple of 6 (6, 12, 18), the spot is outside
                // CLUSTER1 and NONE, and cluster progress is at least 0.1. The first of
                // WON_TOURNAMENT_1, _2 and _3 that is still active is picked. Once all three are
                // used, nothing is shown.
                BuddyTipId buddyTipId = BuddyTipId.WON_TOURNAMENT_1;

                // check win 1
                if (!_tips[buddyTipId].active)
                    buddyTipId = BuddyTipId.WON_TOURNAMENT_2;

                // check win 2
                if (!_tips[buddyTipId].active)
                    buddyTipId = BuddyTipId.WON_TOURNAMENT_3;

                // check win 3
                if (_tips[buddyTipId].active)
                {
                    ShowTip(buddyTipId);
                    yield break;
                }
            }

            // A win that showed none of the tips above clears the loss streak. The change stays in
            // memory until the next SaveTips call.
            _saveData.latestLostMatchId = string.Empty;
            _saveData.latestLostMatchAmount = 0;
        }
        else
        {
            // Losses count only while the tip is active and the match has a place other than -1. A
            // loss on the same spot raises the count, and a loss on a different spot restarts it
            // at 1. Example: losing at A, A, A gives 1, 2, 3 and shows the tip on the third loss;
            // losing at A, B, A gives 1, 1, 1.
            if (_tips[BuddyTipId.LOST_TOURNAMENT].active && matchResult.placeNumber != -1)
            {
                if (matchResult.spotId == _saveData.latestLostMatchId)
                {
                    _saveData.latestLostMatchAmount++;

                    if (_saveData.latestLostMatchAmount >= 3)
                    {
                        ShowTip(BuddyTipId.LOST_TOURNAMENT);
                        // The streak resets after the tip is shown. The tip is now inactive, so
                        // later losses are no longer counted.
                        _saveData.latestLostMatchId = string.Empty;
                        _saveData.latestLostMatchAmount = 0;
                        yield break;
                    }
                }
                else
                {
                    _saveData.latestLostMatchId = matchResult.spotId;
                    _saveData.latestLostMatchAmount = 1;
                }
            }
        }

        // Check can afford multiple status symbols
        if (_tips[BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS].active && Singleton<Statistics>.Instance.data.totalMatchesWon > 5 && CanBuyStatusSymbols())
        {
            // Reached after a win that showed no tip, or after a loss that did not show one. It
            // needs more than 5 total wins and CanBuyStatusSymbols finding 4 affordable items.
            ShowTip(BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS);
            yield break;
        }
    }

    /// <summary>
    /// Every tip goes through here. The gate is set before the active check, so a call with an
    /// inactive tip still blocks later tips. The REPLAY_BRONZE_AND_SILVER case and the city unlock
    /// cases read spot, so callers pass it for those ids.
    /// </summary>
    private void ShowTip(BuddyTipId id, Spot spot = null)
    {
        if (_tipAlreadyShown)
        {
            return;
        }

        _tipAlreadyShown = true;

        BuddyTip tip = GetTip(id);

        if (!tip.active)
        {
            return;
        }

        // With showCountMax 1, the first showing raises showCount to 1 and turns the tip off. The
        // tip is saved before the message is queued.
        tip.showCount++;

        if (tip.showCount >= tip.showCountMax)
        {
            tip.active = false;
        }

        SaveTips();

        // Ids whose case sets nothing, such as LOST_FIRST_MATCH, pass empty titles and null
        // actions.
        System.Action bottomButtonAction = null;
        System.Action topButtonAction = null;
        string bottomButtonTitle = string.Empty;
        string topButtonTitle = string.Empty;
        string secondaryTextKey = string.Empty;

        switch (id)
        {
            case BuddyTipId.LOST_FIRST_MATCH:
                break;
            case BuddyTipId.CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS:
                bottomButtonAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                topButtonAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu];
                bottomButtonTitle = "NO_THANKS";
                topButtonTitle = "GET_REPUTATION";
                break;
            case BuddyTipId.CLICKED_SPOT_REQUIRES_TICKET:
            case BuddyTipId.CLICKED_SPOT_HAS_REPUTATIONLOCK:
                break;
            case BuddyTipId.REPLAY_BRONZE_AND_SILVER:
                bottomButtonAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                // Captures spot. The REPLAY button reopens the spot just played and hides the
                // message menu.
                topButtonAction = () =>
                {
                    spot.ClickedSpot();
                    MenuManager.Instance.Hide("PersonalMessageMenu");
                };
                bottomButtonTitle = "OK";
                topButtonTitle = "REPLAY";
                break;
            case BuddyTipId.INTRO:
                topButtonAction = () =>
                {
                    WorldManager.Instance.GetSpot("MIAMI").ClickedSpot();
                    MenuManager.Instance.Hide("PersonalMessageMenu");
                };
                topButtonTitle = "PLAY";
                break;
            case BuddyTipId.WON_TOURNAMENT_1:
            case BuddyTipId.WON_TOURNAMENT_2:
            case BuddyTipId.WON_TOURNAMENT_3:
                topButtonAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                topButtonTitle = "THANKS";
                break;
            case BuddyTipId.UNLOCK_CITY_RIODEJANEIRO:
            case BuddyTipId.UNLOCK_CITY_SAOPAULO:
            case BuddyTipId.UNLOCK_CITY_LONDON:
            case BuddyTipId.UNLOCK_CITY_MONACO:
            case BuddyTipId.UNLOCK_CITY_MACAU:
            case BuddyTipId.UNLOCK_CITY_PERTH:
            case BuddyTipId.UNLOCK_CITY_SYDNEY:
            case BuddyTipId.UNLOCK_CITY_LOSANGELES:
            case BuddyTipId.UNLOCK_CITY_LASVEGAS:
                // The spot's id is sent as the secondary text key.
                secondaryTextKey = spot.spotId;
                topButtonAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                topButtonTitle = "OK";
                break;
            case BuddyTipId.BOUGHT_STATUSSYMBOLS:
            case BuddyTipId.LOST_TOURNAMENT:
                topButtonAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                topButtonTitle = "OK";
                break;
            case BuddyTipId.NOT_ENOUGH_REPUTATION:
            case BuddyTipId.NOT_ENOUGH_REPUTATION_2:
                bottomButtonAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage];
                topButtonAction = Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu];
                // This bottom button is titled REPLAY but uses the close-message action.
                bottomButtonTitle = "REPLAY";
                topButtonTitle = "GET_REPUTATION";
                break;
        }

        Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy,
            tip.messageKey, null, topButtonTitle, topButtonAction, bottomButtonTitle, bottomButtonAction, secondaryTextKey));
    }

    /// <summary>
    /// Place -1 means the match has no result and counts as a loss. On tournament spots places 1 to
    /// 3 win, so 3 wins and 4 loses. On other spots only place 1 wins.
    /// </summary>
    private bool CheckMatchWon(Spot spot, int placeNumber)
    {
        if (placeNumber == -1)   // match has no result
        {
            return false;
        }

        if (spot.spotType == SpotType.TournamentSpot)
        {
            return placeNumber <= 3;    // top 3
        }
        else
        {
            return placeNumber <= 1;    // placenumber is 1
        }
    }

    /// <summary>
    /// Returns false as soon as any unlocked spot's reputationLock is above UserReputation. With no
    /// unlocked spots it returns true.
    /// </summary>
    private bool CheckEnoughReputation()
    {
        List<Spot> availableSpots = WorldManager.Instance.GetAllSpotsWithState(SpotState.Unlocked);

        for (int i = 0; i < availableSpots.Count; i++)
        {
            if (availableSpots[i].matchInfo.reputationLock > PlayerManager.Instance.UserReputation)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same scan as CheckEnoughReputation, but it compares userLevelLock with the user level. An
    /// empty list returns true, so the not-enough tip needs at least one unlocked spot above the
    /// player's level.
    /// </summary>
    private bool CheckEnoughLevel()
    {
        List<Spot> availableSpots = WorldManager.Instance.GetAllSpotsWithState(SpotState.Unlocked);

        for (int i = 0; i < availableSpots.Count; i++)
        {
            if (availableSpots[i].matchInfo.userLevelLock > Singleton<LevelManager>.Instance.GetUserLevel())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Walks categories and items in list order. It buys every unowned item whose price fits the
    /// remaining chips and subtracts that price, returning true once 4 items are bought. Example:
    /// 1000 chips and items priced 600, 500, 300, 100. It buys 600 (400 left), skips 500, buys 300
    /// (100 left) and buys 100 (0 left). That makes 3 items, so the result is false unless a later
    /// unowned item is free.
    /// </summary>
    private bool CanBuyStatusSymbols()
    {
        List<StatusSymbolCategory> categories = StatusSymbolManager.Instance.CategoryList;
        int amount = 0;
        long userChips = PlayerManager.Instance.UserChips;

        for (int i = 0; i < categories.Count; i++)
        {
            List<StatusSymbolInfo> infos = categories[i].items;

            for (int j = 0; j < infos.Count; j++)
            {
                if (infos[j].state != StatusSymbolState.OWNED && infos[j].chips <= userChips)
                {
                    amount++;
                    userChips -= infos[j].chips;
                }

                // Checked after every item, including skipped ones, so the count can reach 4 in
                // the middle of a category.
                if (amount >= 4)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// When the buddy messages menu opens, marks shownInMenu on each tip that has reached its
    /// maximum and saves. Other menus are ignored.
    /// </summary>
    private void OnMenuOpened(string obj)
    {
        if (obj != "BuddyMessagesMenu")
        {
            return;
        }

        foreach (KeyValuePair<BuddyTipId, BuddyTip> t in _tips)
        {
            if (t.Value.showCount >= t.Value.showCountMax)
            {
                t.Value.shownInMenu = true;
            }
        }

        SaveTips();
    }

    /// <summary>
    /// Lists the tips that have reached showCountMax, in dictionary enumeration order, and leaves
    /// out the city unlock tips.
    /// </summary>
    public List<BuddyTip> GetShownTips()
    {
        List<BuddyTip> shownTips = new List<BuddyTip>();

        foreach (KeyValuePair<BuddyTipId, BuddyTip> t in _tips)
        {
            BuddyTip tip = t.Value;

            if (IsUnlockMessage(tip.id))
            {
                continue;
            }

            if (tip.showCount >= tip.showCountMax)
            {
                shownTips.Add(tip);
            }
        }

        return shownTips;
    }

    /// <summary>
    /// Returns true for exactly the nine UNLOCK_CITY ids that OnCometReachedTarget and ShowTip
    /// handle.
    /// </summary>
    private bool IsUnlockMessage(BuddyTipId id)
    {
        switch (id)
        {
            case BuddyTipId.UNLOCK_CITY_RIODEJANEIRO:
            case BuddyTipId.UNLOCK_CITY_SAOPAULO:
            case BuddyTipId.UNLOCK_CITY_LONDON:
            case BuddyTipId.UNLOCK_CITY_MONACO:
            case BuddyTipId.UNLOCK_CITY_MACAU:
            case BuddyTipId.UNLOCK_CITY_PERTH:
            case BuddyTipId.UNLOCK_CITY_SYDNEY:
            case BuddyTipId.UNLOCK_CITY_LOSANGELES:
            case BuddyTipId.UNLOCK_CITY_LASVEGAS:
                return true;
            default:
                return false;
        }
    }
}

/// <summary>
/// JsonUtility stores this as the "buddyTips" value. latestLostMatchId and latestLostMatchAmount
/// track the losing streak at one spot for LOST_TOURNAMENT.
/// </summary>
public class BuddyTipSave
{
    public List<BuddyTip> tips;
    public string latestLostMatchId;
    public int latestLostMatchAmount;
}

/// <summary>
/// Serializable so that it can sit in BuddyTipSave's list and also be read on its own from per-id
/// keys. On load only showCount, active and shownInMenu are restored.
/// </summary>
[System.Serializable]
public class BuddyTip
{
    public BuddyTipId id;
    public int showCountMax;
    public int showCount;
    public string messageKey;
    public string messageAction;
    public bool shownInMenu;
    /// <summary>
    /// New tips start active. ShowTip clears this once showCount reaches showCountMax.
    /// </summary>
    public bool active = true;
}
