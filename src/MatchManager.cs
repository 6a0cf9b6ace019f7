/*
 * Runs one poker match from entry to result. A match starts from the world through
 * StartTournament, or from a fixed default match in Init when the game is launched straight into
 * the Poker scene. StartMatch runs once the Poker scene loads. During play the in-progress state
 * is written under POKER_SAVE_KEY on each save event, and that save is deleted when the match
 * ends. The result is stored as LastResult so the world scene can raise OnMatchPlayed. A non-null
 * _pokerSave marks a resumable match: it skips the buy-in checks and makes StartTournament reuse
 * the current spot. The class also computes chip, reputation and ticket prizes per placement.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// One shared instance through Singleton; Init must run before the subscribed events fire, and
/// OnDestroy undoes every subscription Init makes.
/// </summary>
public class MatchManager : Singleton<MatchManager>, ITournamentManager
{
    /// <summary>
    /// Starts with an empty delegate, so it is non-null unless a subscriber assigns null; raised
    /// from OnSceneLoaded when the world scene loads and a stored result exists.
    /// </summary>
    public static event EventHandler<MatchResultEventArgs> OnMatchPlayed = delegate { };
    /// <summary>
    /// May have no subscribers, so it is checked before invoking; raised only for a won match the
    /// player did not leave.
    /// </summary>
    public static Action<MatchInfo> OnMatchWon;

    //Data prized per match
    private MatchInfo _currentMatch;
    /// <summary>
    /// Copied into the save snapshot, overwritten field by field in LoadMatchData, and replaced in
    /// StartTournament.
    /// </summary>
    private Spot _currentSpot;
    /// <summary>
    /// Non-null means a resumable match exists: it is set by SaveMatchData or LoadMatchData and
    /// cleared by DeleteSaveMatchData when the match ends.
    /// </summary>
    private PokerGameSaveData _pokerSave;
    /// <summary>
    /// Restored from the save when resuming; replaced with a fresh list with no table cards when a
    /// new match starts.
    /// </summary>
    private LastHandResultDataList _lastHandResultData;
    /// <summary>
    /// Each read deserializes the stored "lastMatchInfo" text again, so two reads return two
    /// separate objects rather than one shared instance.
    /// </summary>
    public MatchResult LastResult
    {
        get
        {
            return JsonUtility.FromJson<MatchResult>(
                SaveAndLoadProxy.Instance.Load("lastMatchInfo"));
        }
        set
        {
            SaveAndLoadProxy.Instance.Save("lastMatchInfo",
                JsonUtility.ToJson(value));
        }
    }
    /// <summary>
    /// True only after LoadMatchData finds a save; StartMatch clears it, so StartSavedTournament
    /// can resume a match just once.
    /// </summary>
    private bool _matchLoaded;

    //SaveGame
    private const string POKER_SAVE_KEY = "PokerGameSaveData";

    //handlers
    private MatchStartHandler _matchStartHandler = new MatchStartHandler();
    /// <summary>
    /// Used by OnPokerGameEnded before the result is recorded.
    /// </summary>
    private MatchEndHandler _matchEndHandler = new MatchEndHandler();

    //reward distribution in percent for places 1, 2 and 3
    private RewardData chipsReward = new RewardData(50, 35, 15);
    /// <summary>
    /// With a 100/0/0 split, only first place receives the match's ticket reward.
    /// </summary>
    private RewardData ticketReward = new RewardData(100, 0, 0);
    /// <summary>
    /// Percent shares per place used by GetReputationPrize; 50+35+15 adds up to the whole reward.
    /// </summary>
    private RewardData reputationReward = new RewardData(50, 35, 15);

    /// <summary>
    /// Subscriptions come first so the scene-load callback that starts the match is already
    /// registered.
    /// </summary>
    public void Init()
    {
        PokerEventHandler.PokerRoomEndGameEvent += OnPokerGameEnded;
        PokerEventHandler.SaveGameEvent += SaveMatchData;
        MapEvents.OnSpotCompleted += OnSpotCompleted;
        SceneManager.sceneLoaded += OnSceneLoaded;

        // A fresh spot is needed because LoadMatchData copies the saved fields onto this object
        // rather than replacing it.
        _currentSpot = new Spot();
        _lastHandResultData = new LastHandResultDataList();

        // Launching straight into the Poker scene has no spot chosen on the map, so a fixed
        // eight-player Texas Hold'em match is built here.
        if (SceneManager.GetActiveScene().name == "Poker")
        {
            _currentSpot.matchInfo = _currentMatch = new MatchInfo
            {
                spotId = "ANCHORAGE",
                pokerType = PokerType.TEXAS_HOLDEM,

                buyinChips = 1000,
                buyinTickets = 0,

                players = 8,
                tableSize = TableSize.EIGHT,

                ticketReward = 2,
                chipsReward = 1000,
            };
            // Mirrors the spot fields that StartTournament would otherwise take from the world
            // map.
            _currentSpot.clusterId = ClusterID.CLUSTER1;
            _currentSpot.spotType = SpotType.Normal;
            _currentSpot.spotId = _currentSpot.matchInfo.spotId;
            _currentSpot.data = new SpotData();

            // When chips are short, this call also queues a message to the player.
            if (CheckAllowedToPlayMatch(_currentSpot))
            {
                GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;
            }

            // OnSceneLoaded starts the match once every manager is set up, even when the entry
            // check above fails; that result only decides whether LastPlayedMatch is recorded.
        }
        else
        {
            // Outside the Poker scene, any unfinished match is restored so StartSavedTournament
            // can resume it.
            LoadMatchData();
        }
    }

    /// <summary>
    /// The handlers are static events, so they must be removed or a destroyed instance would keep
    /// receiving calls.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        PokerEventHandler.PokerRoomEndGameEvent -= OnPokerGameEnded;
        PokerEventHandler.SaveGameEvent -= SaveMatchData;
        MapEvents.OnSpotCompleted -= OnSpotCompleted;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Clears the stored result when a map spot is completed, so a later world-scene load does not
    /// report that match again.
    /// </summary>
    private void OnSpotCompleted(Spot spot)
    {
        SaveAndLoadProxy.Instance.Delete("lastMatchInfo");
        LastResult = null;
    }

    /// <summary>
    /// Reads the active scene, not the scene passed in; loading the Poker scene starts the match,
    /// and loading the world scene reports the last result.
    /// </summary>
    private void OnSceneLoaded(Scene args1, LoadSceneMode args2)
    {
        var scene = SceneManager.GetActiveScene();

        if (scene.name == "Poker")
        {
            StartMatch();
        }
        else if (SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE)
        {
            // LastResult is read twice here, and each read loads and deserializes it again.
            if (LastResult != null && OnMatchPlayed != null)
            {
                OnMatchPlayed(this, new MatchResultEventArgs(LastResult));
            }

            // A daily challenge uses no map spot, so the camera is returned to its default view
            // with no transition time.
            if (_currentSpot.spotType == SpotType.DailyChallengeSpot)
            {
                CameraControl.Instance.RevertToDefault(0f);
            }
        }
    }

    /// <summary>
    /// With no save, a new match starts with cleared hand history. With a save, the handler resumes
    /// from the stored game data and memory, and the hand history restored by LoadMatchData is
    /// kept.
    /// </summary>
    private void StartMatch()
    {
        if (_pokerSave == null)
        {
            _lastHandResultData = new LastHandResultDataList();
            _lastHandResultData.cardsOnTable = new List<CardInfo>();
            _matchStartHandler.Execute(CurrentSpot);
        }
        else
        {
            _matchStartHandler.Execute(CurrentSpot, _pokerSave.pokerGameData, _pokerSave.pokerMemory);
        }

        // Cleared after any start so StartSavedTournament cannot resume the same save a second
        // time.
        _matchLoaded = false;
    }

    /// <summary>
    /// Deleting the save first means quitting after the end cannot resume a finished match. The
    /// result starts at place -1 and takes the rank of the human player in the list; if no human is
    /// found, spotId stays unset and the place stays -1.
    /// </summary>
    private void OnPokerGameEnded(List<PokerPlayerInfo> players, bool leftTable)
    {
        //clear save game on matchend        
        DeleteSaveMatchData();

        _matchEndHandler.Execute(CurrentMatchInfo, players, leftTable);

        PokerPlayerInfo user = players[0];
        MatchResult matchData = new MatchResult(-1);
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].IsHuman)
            {
                matchData.spotId = CurrentMatchInfo.spotId;
                matchData.placeNumber = players[i].Rank;
            }
        }
        //player left game, end as loser
        if (leftTable)
        {
            // Leaving the table counts as no placement whatever rank the player held, so
            // CheckMatchWon returns false.
            matchData.placeNumber = -1;
        }

        // The persisted counter rises for every ended match, won, lost or left, before the
        // finished event reports it.
        AmountMatchesFinished++;
        GameEvents.TournamentFinished(CurrentMatchInfo, AmountMatchesFinished, matchData.placeNumber);

        // Stored so that OnSceneLoaded can raise OnMatchPlayed after the return to the world
        // scene.
        LastResult = matchData;

        if (CheckMatchWon(CurrentSpot, matchData.placeNumber) && !leftTable)
        {
            // The setter of this property also raises TournamentCompleted with the new count.
            AmountMatchesCompleted++;

            if (OnMatchWon != null)
            {
                OnMatchWon(CurrentMatchInfo);
            }
        }
        else
        {
            // Reached for a loss and also for leaving the table, in which case the place is -1.
            GameEvents.TournamentLost(CurrentMatchInfo, matchData.placeNumber);
        }
    }
    
    /// <summary>
    /// A place of -1 (left or unplaced) never wins. Main spots, and spots passing
    /// CanCompleteMainSpotWithoutGold, count places 1 to 3 as a win; every other spot needs first
    /// place. Example: third place wins on a main spot but loses on a normal spot.
    /// </summary>
    public bool CheckMatchWon(Spot spot, int userPlacement)
    {
        if (userPlacement == -1)
        {
            return false;
        }
                
        if (spot.spotType == SpotType.MainSpot || CanCompleteMainSpotWithoutGold(spot))
        {
            return userPlacement <= 3;
        }
        else{
            return userPlacement <= 1;
        }

    }
        
    /// <summary>
    /// Calulates the prize to give to the player based what the persentages are for his location
    /// And what his pricetype was.
    /// </summary>
    public long GetChipsPrize(Spot spot, int placement)
    {
        MatchInfo currentMatch = spot.matchInfo;
        // The pool computed at match start is used when positive; otherwise players times buy-in,
        // e.g. 8 × 1000 = 8000.
        float totalPrize = (currentMatch.calculatedChipsPrizePool <= 0) ? currentMatch.players * currentMatch.buyinChips : currentMatch.calculatedChipsPrizePool;

        // A daily challenge pays its fixed chip reward instead of a pool built from buy-ins.
        if (spot.spotType == SpotType.DailyChallengeSpot)
        {
            totalPrize = currentMatch.chipsReward;
        }

        float placePercentage = 0f;
        // A non-winning place keeps 0%. Example: cluster 1, 8 players, first place gives 20%, so
        // 20% of 8000 = 1600 chips.
        if (CheckMatchWon(spot, placement))
        {
            placePercentage = MatchWinPercentages.GetPercentage(spot.clusterId, spot.matchInfo.players, placement);
        }
        

        float prize = totalPrize * placePercentage / 100;
        // Convert.ToInt64 rounds the float to the nearest whole number, and a value exactly
        // halfway goes to the even neighbour.
        return Convert.ToInt64(prize);
    }
    public float GetReputationPrize(Spot spot, int place)
    {
        MatchInfo currentMatch = spot.matchInfo;
        // A best finish of zero or less becomes 1000, so every winning place counts as an
        // improvement.
        int finishedPlace = (spot.data.finishedAtPosition <= 0) ? 1000 : spot.data.finishedAtPosition;
        float totalPrize = currentMatch.reputationReward;
        float prizeToAdd = 0f;
        if (CheckMatchWon(spot, place))
        {            
            // Adds the share of each place from the new place down to third that beats the
            // previous best finish. Example: reward 100, best 3rd, now 1st gives 50 + 35 = 85; a
            // player who already finished 1st gets 0.
            for (int i = place; i <= 3; i++)
            {
                if (i < finishedPlace)
                {
                    switch (i)
                    {
                        case 1:
                            prizeToAdd += totalPrize * ((float)reputationReward.first) / 100;
                            break;
                        case 2:
                            prizeToAdd += totalPrize * ((float)reputationReward.second) / 100;
                            break;
                        case 3:
                            prizeToAdd += totalPrize * ((float)reputationReward.third) / 100;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        return prizeToAdd;        
    }

    /// <summary>
    /// Does not call CheckMatchWon; the place alone picks the share. Example: ticketReward 2 and
    /// first place give 2 × 100 / 100 = 2 tickets, and places 2 and 3 give 0.
    /// </summary>
    public int GetTicketPrize(Spot spot, int place)
    {
        MatchInfo currentMatch = spot.matchInfo;
        float placePercentage = 0;
        float totalPrize = currentMatch.ticketReward;
        switch (place)
        {
            case 1:
                placePercentage = ticketReward.first;   
                break;
            case 2:
                placePercentage = ticketReward.second;
                break;
            case 3:
                placePercentage = ticketReward.third;
                break;
            default:
                //Factor is 0% => no reward
                break;
        }

        float prize = totalPrize * placePercentage / 100;
        return Convert.ToInt32(prize);
    }
    
    /// <summary>
    /// A resumable save always passes because the buy-in was already paid. Chip-only matches
    /// (ticket buy-in of 0) check chips, and ticket matches check tickets. A failing check queues a
    /// message offering a way to get more and returns false.
    /// </summary>
    public bool CheckAllowedToPlayMatch(Spot spot)
    {
        if (_pokerSave != null) return true;

        // player doesn't enough chips, ask to buy chips
        if (spot.matchInfo.buyinTickets == 0 && NotEnoughChips(spot))
        {
            PersonalMessageManager.Instance.EnqueueMessage(
                new PersonalMessageParams(PersonalMessageType.Buddy,
                                          "NOT_ENOUGH_CHIPS_MESSAGE",
                                          _notPlayer: null,
                                          _rightButtonText: "GET_MORE",
                                          _rightButton: PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.OpenShopOnChips],
                                          _leftButtonText: "NO_THANKS",
                                          _leftButton: PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage],
                                          _cityId: string.Empty,
                                          _messageButton: null,
                                          _closeButton: null));
            return false;
        }

        //player doesn't enough tickets, ask to buy tickets
        if (spot.matchInfo.buyinTickets > 0 && NotEnoughTickets(spot))
        {
            // When a challenge is available, the player is offered that challenge instead of the
            // ticket shop.
            if (NotoriousList.Instance.IsChallengeAvailable())
                PersonalMessageManager.Instance.EnqueueMessage(
                    new PersonalMessageParams(PersonalMessageType.Buddy,
                                          "NOT_ENOUGH_TICKETS_MESSAGE_2",
                                          _notPlayer: null,
                                          _rightButtonText: "CHALLENGE",
                                          _rightButton: PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.OpenNotoriousMenu],
                                          _leftButtonText: "NO_THANKS",
                                          _leftButton: PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage],
                                          _cityId: string.Empty,
                                          _messageButton: null,
                                          _closeButton: null));
            else
                PersonalMessageManager.Instance.EnqueueMessage(
                    new PersonalMessageParams(PersonalMessageType.Buddy,
                                          "NOT_ENOUGH_TICKETS_MESSAGE",
                                          _notPlayer: null,
                                          _rightButtonText: "GET_MORE",
                                          _rightButton: PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.OpenShopOnTickets],
                                          _leftButtonText: "NO_THANKS",
                                          _leftButton: PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage],
                                          _cityId: string.Empty,
                                          _messageButton: null,
                                          _closeButton: null));
            return false;
        }

        return true;
    }

    public bool NotEnoughChips(Spot spot)
    {
        // Daily challenges charge no chips, so they are never blocked for lack of chips; elsewhere
        // a balance exactly equal to the buy-in is enough.
        if (spot.spotType == SpotType.DailyChallengeSpot) return false;

        if (spot.matchInfo.buyinChips > PlayerManager.Instance.UserInfo.TotalChips)
        {
            return true;
        }
        return false;
    }

    public bool NotEnoughTickets(Spot spot)
    {
        // The comparison is strict, so a ticket balance equal to the buy-in is enough.
        if (spot.matchInfo.buyinTickets > PlayerManager.Instance.UserInfo.TotalTickets)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stored in persistent storage rather than a field, so every read and write goes to storage
    /// and the count survives restarts.
    /// </summary>
    public int AmountMatchesFinished
    {
        get
        {
            return SaveAndLoadProxy.Instance.LoadInt("AmountMatchesFinished");
        }
        set
        {
            SaveAndLoadProxy.Instance.SaveInt("AmountMatchesFinished", value);
        }
    }

    public int AmountMatchesCompleted
    {
        get
        {
            return SaveAndLoadProxy.Instance.LoadInt("AmountMatchesCompleted");
        }
        set
        {
            SaveAndLoadProxy.Instance.SaveInt("AmountMatchesCompleted", value);
            // Raised on every assignment, using the match that is current at the time of the
            // write.
            GameEvents.TournamentCompleted(CurrentMatchInfo, value);
        }
    }

    public MatchInfo CurrentMatchInfo
    {
        get
        {
            return _currentMatch;
        }
        set
        {
            _currentMatch = value;
        }
    }

    public Spot CurrentSpot
    {
        get
        {
            return _currentSpot;
        }
        set
        {
            _currentSpot = value;
        }
    }

    public void ExitMatch()
    {
        SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
    }

    /// <summary>
    /// Quits the application; the match state itself is written separately by SaveMatchData when a
    /// save event fires.
    /// </summary>
    private void SaveAndQuitMatch()
    {
        Application.Quit();
    }
    
    /// <summary>
    /// gets the saved game match data
    /// </summary>
    /// <returns></returns>
    public PokerGameSaveData GetPokerGameSaveData()
    {
        // Null when no resumable match exists.
        return _pokerSave;
    }

    public LastHandResultDataList GetLastHandResultData()
    {
        return _lastHandResultData;
    }

    #region save/load methods

    /// <summary>
    /// Saves necessary data to instantly 
    /// load last game
    /// </summary>
    private void SaveMatchData(PokerGameData gameData, PokerMemory pokerMemory)
    {
        // Rebuilds the snapshot on every save event; setting _pokerSave also makes later entry
        // checks pass and makes StartTournament reuse the current spot until the match ends.
        _pokerSave = new PokerGameSaveData
        {
            spotSaveData = new SpotSavedata
            {
                spotId = _currentSpot.spotId,
                spotType = _currentSpot.spotType,
                data = _currentSpot.data,
                clusterId = _currentSpot.clusterId
            },
            matchInfo = _currentMatch,
            pokerGameData = gameData,
            pokerMemory = pokerMemory,
            lastHandResultData = _lastHandResultData
        };

        string json = JsonUtility.ToJson(_pokerSave);
        SaveAndLoadProxy.Instance.Save(POKER_SAVE_KEY, json);
    }
    private void DeleteSaveMatchData()
    {
        SaveAndLoadProxy.Instance.Delete(POKER_SAVE_KEY);
        // Clearing the field as well as the stored key stops the rest of this session from
        // treating the ended match as resumable.
        _pokerSave = null;
    }

    /// <summary>
    /// Loads the game, if there is a valid save
    /// and if there is valid save, sets _matchLoaded true
    /// </summary>
    private void LoadMatchData()
    {
        // A missing or empty save means there is nothing to resume; otherwise the spot fields are
        // copied onto the existing _currentSpot, which Init created before calling this.
        string json = SaveAndLoadProxy.Instance.Load(POKER_SAVE_KEY);
        if (string.IsNullOrEmpty(json))
        {
            _pokerSave = null;
            _matchLoaded = false;
        }
        else
        {
            _pokerSave = JsonUtility.FromJson<PokerGameSaveData>(json);
            _currentMatch = _pokerSave.matchInfo;
            _lastHandResultData = _pokerSave.lastHandResultData;
            _currentSpot.spotId = _pokerSave.spotSaveData.spotId;
            _currentSpot.spotType = _pokerSave.spotSaveData.spotType;
            _currentSpot.data = _pokerSave.spotSaveData.data;
            _currentSpot.clusterId = _pokerSave.spotSaveData.clusterId;
            _currentSpot.matchInfo = _currentMatch;
            // Recorded so the world side can tell which match is in progress.
            GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;

            _matchLoaded = true;
        }        
    }

    #endregion

    /// <summary>
    /// Accepts only MatchInfo and returns false for any other type. Without a save, ids containing
    /// "DAILYCHALLENGE_" get a spot built here in the current cluster, and other ids are looked up
    /// in the world. With a save, the current spot is reused.
    /// </summary>
    public bool StartTournament(TournamentInfo tournamentInfo)
    {
        if (!(tournamentInfo is MatchInfo))
            return false;

        Spot newSpot = null;
        MatchInfo mInfo = tournamentInfo as MatchInfo;
        if (_pokerSave == null)
        {
            if (tournamentInfo.spotId.Contains("DAILYCHALLENGE_"))
            {
                newSpot = new Spot();
                newSpot.matchInfo = mInfo;
                newSpot.clusterId = GameProgressInfo.Instance.ClusterID;
                newSpot.spotType = SpotType.DailyChallengeSpot;
                newSpot.spotId = mInfo.spotId;
                newSpot.data = new SpotData();
            }
            else
            {
                newSpot = WorldManager.Instance.GetSpot(tournamentInfo.spotId);
            }
        }
        else
        {
            newSpot = _currentSpot;
        }

        if (CheckAllowedToPlayMatch(newSpot))
        {
            // State is replaced only after the entry check passes, so a refused match leaves the
            // current spot and match unchanged.
            _currentSpot = newSpot;
            _currentMatch = mInfo;

            // Loading the Poker scene triggers OnSceneLoaded, which calls StartMatch with the spot
            // set above.
            SceneLoader.Instance.LoadScene("Poker");

            GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;

            SoundManager.Instance.FadeOut("WorldMusic");

            GameEvents.TournamentStarted(_currentMatch);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The end of a match is processed in OnPokerGameEnded, so nothing happens here.
    /// </summary>
    public void EndTournament()
    {
    }

    public bool StartSavedTournament()
    {
        // Returns true whenever a loaded save exists, whatever StartTournament returns.
        if (_matchLoaded)
        {
            StartTournament(CurrentSpot.matchInfo);
            return true;
        }

        return false;
    }

    public bool CanCompleteMainSpotWithoutGold(Spot spot)
    {
        // True only when the stored flag exists, the spot is a main spot, and its id is not
        // "LASVEGAS".
        return (SaveAndLoadProxy.Instance.HasKey(TournamentManager.Instance.GetSaveKeyCompleteMainSpotWithoutGold) && 
               spot.spotType == SpotType.MainSpot &&
               spot.spotId != "LASVEGAS");
    }
}
