/*
 * Starts, saves, resumes and ends slots sessions, and runs a timed free spin. Init loads any saved
 * session and subscribes to scene loads and slots engine events. StartTournament picks a betting
 * ladder for the player's region, checks chips, saves, and loads the Slots scene; that scene's
 * load then starts the controller with the saved game data. Bet and win changes re-save, and an
 * engine stop deletes the save and returns to the world scene. The free spin is offered in the
 * world scene once the user level and the stored free spin time allow, and any spin while it is
 * offered starts a new cooldown.
 */
using DG.Tweening;
using IxdeTo.PokerWorld.Slots;
using IxdeTo.PokerWorld.Slots.Responses;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SlotsManager : Singleton<SlotsManager>, ITournamentManager
{
    public static System.Action<bool> OnFreeSpinAvailable;

    private SlotsSaveData _saveData = null;
    private SlotsInfo _currentMatch;
    private const string SLOTS_SAVE_KEY = "slotsSaveKey";

    /// <summary>
    /// Added to TimeManager.RealTime in SetNewFreeSpinTime; the stored sum is the time
    /// TrySettingFreeSpin must pass before offering another free spin.
    /// </summary>
    private const int FREE_SPIN_COOLDOWN = 82800;
    private const string FREE_SPIN_TIME = "freeSpinTimeSaveKey";
    private bool _freeSpinAvailable;

    /// <summary>
    /// Outer index 0 is the player tier and 1 is the premium tier, the middle index is RegionIndex,
    /// and each inner list is a rising bet ladder whose first entry is the minimum bet
    /// NotEnoughChips checks.
    /// </summary>
    private List<List<List<int>>> _bettingAmountsByRegion = new List<List<List<int>>>
    {
        new List<List<int>>{ // PLAYER AMOUNTS
            new List<int>{ 500, 1000, 2000, 5000},
            new List<int>{ 1000, 2000, 5000, 10000},
            new List<int>{ 2000, 5000, 10000, 20000},
            new List<int>{ 5000, 10000, 20000, 50000},
            new List<int>{ 10000, 20000, 50000, 100000},
            new List<int>{ 20000, 50000, 100000, 200000}
        },
        new List<List<int>>{ // PREMIUM AMOUNTS
            new List<int>{ 2000, 5000, 10000, 20000},
            new List<int>{ 5000, 10000, 20000, 50000},
            new List<int>{ 10000, 20000, 50000, 100000},
            new List<int>{ 20000, 50000, 100000, 200000},
            new List<int>{ 50000, 100000, 200000, 500000},
            new List<int>{ 100000, 200000, 500000, 1000000}
        }

    };

    /// <summary>
    /// Indexed by RegionIndex, one value per region row of the betting table.
    /// </summary>
    private List<int> _freeSpinValues = new List<int>
    {
        500, 1000, 2000, 5000, 10000, 15000
    };
    private List<int> _autoSpinValues = new List<int>
    {
        5, 20, 50, 100
    };

    /// <summary>
    /// LoadGame runs before the subscriptions so _saveData is ready for StartSavedTournament and
    /// for the Slots scene load.
    /// </summary>
    public void Init()
    {
        LoadGame();
        SceneManager.sceneLoaded += OnSceneLoaded;
        Events.OnEngineStop += OnEngineStop;
        Events.OnBetUpdated += OnBetUpdated;
        Events.OnLatestWinAmountChanged += OnLatestWinAmountChanged;
        Events.OnSpin += OnSpin;
        GameEvents.OnUserLevelUp += OnUserLevelUp;
    }

    /// <summary>
    /// Checks only the smallest bet, entry 0, so bettingAmounts must be non-empty; equal chips
    /// count as enough.
    /// </summary>
    private bool NotEnoughChips(SlotsInfo tournamentInfo)
    {
        int minimumBet = tournamentInfo.bettingAmounts[0];

        if (minimumBet > PlayerManager.Instance.UserChips)
        {
            return true;
        }

        return false;
    }

    public SlotsInfo CurrentSlotsInfo => _currentMatch;

    /// <summary>
    /// Region is 1-based; it becomes 0-based and is clamped into the table, e.g. region 0 gives
    /// index 0 and region 9 gives 5 with six rows.
    /// </summary>
    private int RegionIndex
    {
        get
        {
            int regionIndex = Singleton<GameProgressInfo>.Instance.Region - 1;

            if (regionIndex < 0)
            {
                regionIndex = 0;
            }

            if (regionIndex >= _bettingAmountsByRegion[0].Count)
            {
                regionIndex = _bettingAmountsByRegion[0].Count - 1;
            }

            return regionIndex;
        }
    }

    /// <summary>
    /// Outside the world scene nothing changes. Inside it the flag is cleared first, so a user
    /// below the BOAT_2 lock level or a time not yet reached leaves it false, with no event raised.
    /// </summary>
    private void TrySettingFreeSpin()
    {
        if (SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE)
        {
            _freeSpinAvailable = false;

            BoatSpot boatSpot = WorldManager.Instance.GetBoatSpot("BOAT_2");

            if (Singleton<LevelManager>.Instance.GetUserLevel() < boatSpot.UserLevelLock)
                return;

            if (Singleton<TimeManager>.Instance.RealTime > FreeSpinTime)
            {
                OnFreeSpinAvailable?.Invoke(true);
                _freeSpinAvailable = true;
            }
        }
    }

    /// <summary>
    /// Persisted through SaveAndLoadProxy so the cooldown outlasts a restart.
    /// </summary>
    private int FreeSpinTime
    {
        get
        {
            return Singleton<SaveAndLoadProxy>.Instance.LoadInt(FREE_SPIN_TIME);
        }
        set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt(FREE_SPIN_TIME, value);
        }
    }

    public bool IsFreeSpinAvailable
    {
        get
        {
            return _freeSpinAvailable;
        }
    }

    /// <summary>
    /// Example: region 3 gives index 2, so the free spin value is 2000.
    /// </summary>
    public long GetFreeSpinValue
    {
        get
        {
            return (long)_freeSpinValues[RegionIndex];
        }
    }

    public List<int> GetAutoSpinValues => _autoSpinValues;

    /// <summary>
    /// Listeners hear false first, then the flag is cleared and the next allowed time is stored.
    /// </summary>
    private void SetNewFreeSpinTime()
    {
        OnFreeSpinAvailable?.Invoke(false);
        _freeSpinAvailable = false;
        FreeSpinTime = Singleton<TimeManager>.Instance.RealTime + FREE_SPIN_COOLDOWN;
    }

    /// <summary>
    /// If the saved minimum bet is now above the player's chips, the save is discarded rather than
    /// resumed.
    /// </summary>
    public bool StartSavedTournament()
    {
        if (_saveData != null)
        {
            if (NotEnoughChips(_saveData.slotsInfo))
            {
                DeleteSaveData();
                return false;
            }

            StartTournament(_saveData.slotsInfo);

            return true;
        }

        return false;
    }

    /// <summary>
    /// A non-slots info returns false so TournamentManager can offer it to its next manager.
    /// </summary>
    public bool StartTournament(TournamentInfo tournamentInfo)
    {
        if (!(tournamentInfo is SlotsInfo))
        {
            return false;
        }

        _currentMatch = tournamentInfo as SlotsInfo;

        var regionIndex = RegionIndex;
        // The premium ladder is used only when chips are at least twice the region's top premium
        // bet. Example, region index 0: top premium is 20000; 30000 chips give 15000, below 20000,
        // so the player ladder; 40000 give 20000, so premium.
        int maxPremiumBet = _bettingAmountsByRegion[1][regionIndex][_bettingAmountsByRegion[1][regionIndex].Count - 1];
        if (maxPremiumBet > PlayerManager.Instance.UserChips / 2d)
        {
            _currentMatch.bettingAmounts = _bettingAmountsByRegion[0][regionIndex];
        }
        else
        {
            _currentMatch.bettingAmounts = _bettingAmountsByRegion[1][regionIndex];
        }
        
        // An available free spin skips the chip check; otherwise a message with a shop button is
        // queued.
        if (!IsFreeSpinAvailable && NotEnoughChips(_currentMatch))
        {
            PersonalMessageParams messageParams = new PersonalMessageParams(PersonalMessageType.Buddy,
                "NOT_ENOUGH_CHIPS_MESSAGE", null, "GET_MORE",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenShopOnChips],
                "NO_THANKS",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]);

            Singleton<PersonalMessageManager>.Instance.EnqueueMessage(messageParams);

            return false;
        }

        // Saving must come first: OnSceneLoaded reads _saveData.gameData when the Slots scene
        // loads, and _saveData is null with no prior save.
        SaveGame();
        SceneLoader.Instance.LoadScene("Slots");
        GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;
        SoundManager.Instance.FadeOut("WorldMusic");
        return true;
    }

    public void EndTournament()
    {
        Controller.Instance.StopSlots();
    }

    /// <summary>
    /// Any spin made while the free spin is offered starts the cooldown.
    /// </summary>
    private void OnSpin(SpinResponseModel obj)
    {
        if (IsFreeSpinAvailable)
        {
            SetNewFreeSpinTime();
        }
    }

    private void OnLatestWinAmountChanged(long lastChipsWon)
    {
        SaveGame();
    }
    private void OnBetUpdated(long lastBet, bool arg2, bool arg3)
    {
        SaveGame();
    }

    /// <summary>
    /// Clearing the save here stops StartSavedTournament from resuming a finished session.
    /// </summary>
    private void OnEngineStop()
    {
        DeleteSaveData();
        SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
    }

    /// <summary>
    /// Runs the free spin check on every scene load, not just the world scene.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        TrySettingFreeSpin();

        if (scene.name == "Slots")
        {
            Controller.Instance.StartSlots(_saveData.gameData);
        }
       
    }

    private void OnUserLevelUp(int obj)
    {
        TrySettingFreeSpin();
    }

    private void DeleteSaveData()
    {
        Singleton<SaveAndLoadProxy>.Instance.Delete(SLOTS_SAVE_KEY);
        _saveData = null;
        _currentMatch = null;
    }

    /// <summary>
    /// Creates the save holder on first use; _currentMatch must be set, since its info and betting
    /// amounts are copied in before serializing.
    /// </summary>
    private void SaveGame()
    {
        if (_saveData == null)
        {
            _saveData = new SlotsSaveData();
            _saveData.gameData = new GameData();
        }
        _saveData.slotsInfo = _currentMatch;
        _saveData.gameData.m_BettingAmounts = _currentMatch.bettingAmounts;

        string saveData = JsonUtility.ToJson(_saveData);
        Singleton<SaveAndLoadProxy>.Instance.Save(SLOTS_SAVE_KEY, saveData);
    }

    /// <summary>
    /// _currentMatch is replaced only when a saved session exists.
    /// </summary>
    public void LoadGame()
    {
        _saveData = null;
        string saveData = Singleton<SaveAndLoadProxy>.Instance.Load(SLOTS_SAVE_KEY);
        if (!string.IsNullOrEmpty(saveData))
        {
            _saveData = JsonUtility.FromJson<SlotsSaveData>(saveData);
            _currentMatch = _saveData.slotsInfo;
        }
    }
}
