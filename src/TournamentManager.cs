/*
 * TournamentInfo describes a playable spot. TournamentManager sets up the match, blackjack and
 * slots managers and offers each start request to them in turn; the first to accept wins, and the
 * result is stored as the last played tournament and spot. At init it asks the API for an A/B
 * flag; when the flag is true, a named spot turning locked writes a one-time marker, and Las Vegas
 * also queues a buddy message. ShowUnlockMessage queues an unlock message once per spot.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so JsonUtility can write and read it in Save and Load.
/// </summary>
[System.Serializable]
public class TournamentInfo
{
    public TournamentType tournamentType;
    public string spotId;
    public int userLevelLock;
    public int clusterId;
}

public class TournamentManager : Singleton<TournamentManager>
{
    /// <summary>
    /// Filled by SetupTournamentManagers; the list order is the priority used when starting or
    /// resuming.
    /// </summary>
    private List<ITournamentManager> _tournamentManagers = new List<ITournamentManager>();
    
    private TournamentInfo _lastPlayedTournament;

    private const string SAVE_KEY_LAST_TOURNAMENT = "saveKeyLastTournament";
    private const string SAVE_KEY_LAST_PLAYED_SPOT = "saveKeyLastPlayedSpot";
    private const string SAVE_KEY_SHOWN_LAS_VEGAS_BUDDY_MESSAGE = "shownLasVegasBuddyMessage";
    private const string SAVE_KEY_COMPLETE_MAIN_SPOT_WITHOUT_GOLD = "completeMainSpotWithoutGold";

    private TournamentConfig _tournamentConfig = new TournamentConfig();

    /// <summary>
    /// Exposes the marker key so other code can check whether it was written.
    /// </summary>
    public string GetSaveKeyCompleteMainSpotWithoutGold => SAVE_KEY_COMPLETE_MAIN_SPOT_WITHOUT_GOLD;

    /// <summary>
    /// Read and written straight through SaveAndLoadProxy, so each access hits storage.
    /// </summary>
    public string LastPlayedSpot
    {
        get
        {
            return Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_LAST_PLAYED_SPOT);
        }
        set
        {
            Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY_LAST_PLAYED_SPOT, value);
        }
    }

    /// <summary>
    /// The A/B request is sent after subscribing; its answer arrives later through
    /// OnAPIActionComplete.
    /// </summary>
    public void Init()
    {
        Load();
        SetupTournamentManagers();
        MapEvents.OnRequestTournament += OnRequestTournament;

        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        MapEvents.OnSpotStateChanged += OnSpotStateChanged;
        Singleton<APIManager>.Instance.ReportAPIAction("abTest", new object[] { "tournamentInit" });
    }

    private void OnRequestTournament(TournamentInfo tournamentInfo)
    {
        StartTournament(tournamentInfo);
    }

    /// <summary>
    /// Stays false until the abTest answer arrives, so earlier spot changes do nothing.
    /// </summary>
    private bool m_CanCompleteMainSpotWithoutGold = false;
    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        switch (actionName)
        {
            case "abTest":
                switch (message)
                {
                    case "tournamentInit":
                        // A null args[0] gives a null data and sets the flag false; a present
                        // abBoolean must hold a boxed bool.
                        var data = (Dictionary<string, object>)args[0];
                        if (data != null && data.ContainsKey("abBoolean"))
                        {
                            m_CanCompleteMainSpotWithoutGold = (bool)data["abBoolean"];
                        }
                        else
                        {
                            m_CanCompleteMainSpotWithoutGold = false;
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// The HasKey checks make each marker, and the Las Vegas message, happen once even if the state
    /// is reported again.
    /// </summary>
    private void OnSpotStateChanged(Spot spot)
    {
        if (m_CanCompleteMainSpotWithoutGold)
        {
            if(spot.name == "ATLANTICCITY")
            {
                if(spot.state == SpotState.Locked)
                {
                    if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_COMPLETE_MAIN_SPOT_WITHOUT_GOLD))
                    {
                        Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_COMPLETE_MAIN_SPOT_WITHOUT_GOLD, 0);
                    }
                }
            }
            else if (spot.name == "LASVEGAS")
            {
                if (spot.state == SpotState.Locked)
                {
                    if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_SHOWN_LAS_VEGAS_BUDDY_MESSAGE))
                    {
                        Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_SHOWN_LAS_VEGAS_BUDDY_MESSAGE, 0);
                        PersonalMessageParams messageParams = new PersonalMessageParams(PersonalMessageType.Buddy,
                            "BUDDY_UNLOCKED_LAS_VEGAS", null, "OK",
                            Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessageWithAnimation],
                        _leftButtonText: string.Empty);

                        Singleton<PersonalMessageManager>.Instance.EnqueueMessage(messageParams);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each manager is initialized, parented under this object and registered; this order sets
    /// which manager is asked first.
    /// </summary>
    private void SetupTournamentManagers()
    {
        Singleton<MatchManager>.Instance.Init();
        Singleton<MatchManager>.Instance.transform.SetParent(this.transform);
        _tournamentManagers.Add(Singleton<MatchManager>.Instance);
        Singleton<BlackJackManager>.Instance.Init();
        Singleton<BlackJackManager>.Instance.transform.SetParent(this.transform);
        _tournamentManagers.Add(Singleton<BlackJackManager>.Instance);
        Singleton<SlotsManager>.Instance.Init();
        Singleton<SlotsManager>.Instance.transform.SetParent(this.transform);
        _tournamentManagers.Add(Singleton<SlotsManager>.Instance);
    }

    /// <summary>
    /// Stops at the first manager that resumes its save.
    /// </summary>
    public bool StartSavedTournament()
    {
        foreach(var tournamentManager in _tournamentManagers)
        {
            if(tournamentManager.StartSavedTournament())
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// The level check runs before any manager is asked.
    /// </summary>
    public bool StartTournament(TournamentInfo tournamentInfo)
    {
        if (NotEnoughLevel(tournamentInfo.userLevelLock))
        {
            PersonalMessageParams messageParams = new PersonalMessageParams(PersonalMessageType.Buddy,
                "NOT_HIGH_ENOUGH_LEVEL_MESSAGE", null, "GET_MORE",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu],
                "NO_THANKS",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]);

            Singleton<PersonalMessageManager>.Instance.EnqueueMessage(messageParams);

            return false;
        }

        foreach (var tournamentManager in _tournamentManagers)
        {
            if (tournamentManager.StartTournament(tournamentInfo))
            {
                // Daily challenge spots are not recorded as the last played spot but still become
                // the last played tournament.
                if (!tournamentInfo.spotId.Contains("DAILYCHALLENGE"))
                {
                    LastPlayedSpot = tournamentInfo.spotId;
                }
                _lastPlayedTournament = tournamentInfo;
                Save();
                return true;
            }
        }

        // When no manager accepts, nothing is saved.
        return false;
    }

    /// <summary>
    /// Only a lock above the level blocks, e.g. lock 5 at level 5 returns false.
    /// </summary>
    public bool NotEnoughLevel(int userLevelLock)
    {
         if (userLevelLock > Singleton<LevelManager>.Instance.GetUserLevel())
         {
             return true;
         }

         return false;
    }

    /// <summary>
    /// Returns the object held in the config itself, so changes such as SlotsManager setting
    /// bettingAmounts persist across calls.
    /// </summary>
    public TournamentInfo GetBoatTournament(TournamentID tournamentId)
    {
        foreach (var boatSpot in _tournamentConfig.tournaments)
        {
            if (boatSpot.Key == tournamentId)
            {
                return boatSpot.Value;
            }
        }

        return null;
    }

    public TournamentInfo LastPlayedTournament => _lastPlayedTournament;

    /// <summary>
    /// The per-spot key defaults to -1 meaning never shown; an ID absent from the config throws
    /// KeyNotFoundException at the lookup.
    /// </summary>
    public void ShowUnlockMessage(string spotId, TournamentID tournamentID)
    {
        string saveKey = "SPOT_UNLOCKED_MESSAGE_" + spotId;
        if (Singleton<SaveAndLoadProxy>.Instance.LoadInt(saveKey, -1) == -1)
        {
            // The PLAY button opens the spot and hides the message menu.
            System.Action action = () =>
            {
                WorldManager.Instance.GetBoatSpot(spotId).ClickedSpot();
                MenuManager.Instance.Hide("PersonalMessageMenu");
            };

            string messageText = string.Empty;

            switch (_tournamentConfig.tournaments[tournamentID].tournamentType)
            {
                case TournamentType.BLACKJACK:
                    messageText = "BLACKJACK_UNLOCKED";
                    break;
                case TournamentType.SLOTS:
                    messageText = "SLOTS_UNLOCKED";
                    break;
                default:
                    Debug.LogError("UNKNOWN TOURNAMENT UNLOCKED " + _tournamentConfig.tournaments[tournamentID].tournamentType); 
                    break;

            }

            if (messageText != string.Empty)
            {
                PersonalMessageParams messageParams = new PersonalMessageParams(PersonalMessageType.Buddy,
                    messageText, null, "PLAY",
                    action,
                "OK",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessageWithAnimation]);

                Singleton<PersonalMessageManager>.Instance.EnqueueMessage(messageParams);
            }

            // Marked shown even when the type was unknown and no message was queued, so it is
            // never retried.
            Singleton<SaveAndLoadProxy>.Instance.SaveInt(saveKey, 1);
        }
    }

    /// <summary>
    /// Nothing is written until a tournament has been played.
    /// </summary>
    private void Save()
    {
        if (_lastPlayedTournament != null)
        {
            string saveData = JsonUtility.ToJson(_lastPlayedTournament);
            Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY_LAST_TOURNAMENT, saveData);
        }
    }

    /// <summary>
    /// With no key or empty data, _lastPlayedTournament stays null.
    /// </summary>
    private void Load()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_LAST_TOURNAMENT))
        {
            string saveData = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_LAST_TOURNAMENT);
            if (!string.IsNullOrEmpty(saveData))
            {
                _lastPlayedTournament = JsonUtility.FromJson<TournamentInfo>(saveData);
            }
        }
    }
}
