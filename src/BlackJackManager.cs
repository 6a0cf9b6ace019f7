using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Blackjack side of the tournament routing. It sets the table's chips for the player's region,
/// loads the Blackjack scene, and keeps the engine's last saved round under BLACKJACK_SAVE_KEY so
/// a game left mid-round resumes where it was.
/// </summary>
public class BlackJackManager : Singleton<BlackJackManager>, ITournamentManager
{
    private const string BLACKJACK_SAVE_KEY = "blackjackSaveKey";
    private const string BLACKJACK_SCENE = "Blackjack";

    /// <summary>
    /// The table limit is this many of the table's largest chip, e.g. chips up to 500 give a
    /// maximum bet of 5000.
    /// </summary>
    private const int MAX_BET_IN_LARGEST_CHIPS = 10;

    /// <summary>
    /// Fiche indices of the four chip buttons, one row per region (RegionIndex); each row is
    /// ascending, so index 0 is the smallest chip and sets the minimum bet.
    /// </summary>
    private List<List<int>> _bettingAmountsByRegion = new List<List<int>>
    {
        new List<int>{ 0, 1, 2, 3 },
        new List<int>{ 1, 2, 3, 4 },
        new List<int>{ 2, 3, 4, 5 },
        new List<int>{ 3, 4, 5, 6 },
        new List<int>{ 4, 5, 6, 7 },
        new List<int>{ 5, 6, 7, 8 }
    };

    private BlackjackSaveData _saveData = null;
    private BlackJackInfo _currentMatch;
    /// <summary>
    /// Set when the scene is loaded for a saved round, so OnSceneLoaded hands the save to the
    /// controller instead of starting a fresh game.
    /// </summary>
    private bool _resumeSavedGame;

    public BlackJackInfo CurrentBlackjackInfo => _currentMatch;

    public void Init()
    {
        LoadGame();
        SceneManager.sceneLoaded += OnSceneLoaded;
        BlackjackEventHandler.SaveGameEvent += OnSaveGame;
    }

    public override void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        BlackjackEventHandler.SaveGameEvent -= OnSaveGame;
        base.OnDestroy();
    }

    private int RegionIndex
    {
        get
        {
            int regionIndex = Singleton<GameProgressInfo>.Instance.Region - 1;
            return Mathf.Clamp(regionIndex, 0, _bettingAmountsByRegion.Count - 1);
        }
    }

    private List<int> BettingAmounts
    {
        get
        {
            if (_currentMatch != null && _currentMatch.bettingAmounts.Count > 0)
            {
                return _currentMatch.bettingAmounts;
            }
            // Same fallback as the bet interface and the engine when no table is set.
            return new List<int> { 0, 1, 2, 3 };
        }
    }

    public long GetMaxBetAmount()
    {
        List<int> amounts = BettingAmounts;
        return (long)FicheManager.Instance.GetFicheValue(amounts[amounts.Count - 1]) * MAX_BET_IN_LARGEST_CHIPS;
    }

    /// <summary>
    /// True when not even the smallest chip of the table is affordable.
    /// </summary>
    private bool NotEnoughChips(BlackJackInfo tournamentInfo)
    {
        return FicheManager.Instance.GetFicheValue(tournamentInfo.bettingAmounts[0]) > PlayerManager.Instance.UserChips;
    }

    public bool StartSavedTournament()
    {
        LoadGame();
        if (_saveData == null)
        {
            return false;
        }

        return StartTournament(_saveData.blackjackInfo);
    }

    /// <summary>
    /// A saved round is resumed rather than replaced: its bet has already left the player's chips.
    /// Only a fresh game needs the chips for the smallest bet.
    /// </summary>
    public bool StartTournament(TournamentInfo tournamentInfo)
    {
        if (!(tournamentInfo is BlackJackInfo))
        {
            return false;
        }

        LoadGame();
        if (_saveData != null && _saveData.blackjackInfo != null)
        {
            _currentMatch = _saveData.blackjackInfo;
            _resumeSavedGame = true;
        }
        else
        {
            _currentMatch = tournamentInfo as BlackJackInfo;
            _currentMatch.bettingAmounts = new List<int>(_bettingAmountsByRegion[RegionIndex]);
            _resumeSavedGame = false;

            if (NotEnoughChips(_currentMatch))
            {
                PersonalMessageParams messageParams = new PersonalMessageParams(PersonalMessageType.Buddy,
                    "NOT_ENOUGH_CHIPS_MESSAGE", null, "GET_MORE",
                    Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenShopOnChips],
                    "NO_THANKS",
                    Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]);

                Singleton<PersonalMessageManager>.Instance.EnqueueMessage(messageParams);

                return false;
            }
        }

        SceneLoader.Instance.LoadScene(BLACKJACK_SCENE);
        GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;
        SoundManager.Instance.FadeOut("WorldMusic");
        return true;
    }

    /// <summary>
    /// Leaves the table for the world. A round with chips on the table stays saved to be resumed;
    /// between rounds (or bankrupt) there is nothing to resume, so the save is removed.
    /// </summary>
    public void EndTournament()
    {
        LoadGame();
        if (_saveData != null && !HasBetOnTable(_saveData.gameData.State))
        {
            DeleteSaveData();
        }

        if (BlackjackController.Instance != null)
        {
            BlackjackController.Instance.StopBlackjack();
        }

        SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
    }

    private bool HasBetOnTable(BlackjackState state)
    {
        switch (state)
        {
            case BlackjackState.DealCards:
            case BlackjackState.PlayHands:
            case BlackjackState.PlayDealerHand:
            case BlackjackState.EndRound:
                return true;
            default:
                return false;
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != BLACKJACK_SCENE || BlackjackController.Instance == null)
        {
            return;
        }

        BlackjackController.Instance.StartBlackjack(_resumeSavedGame ? _saveData : null);
        _resumeSavedGame = false;
    }

    /// <summary>
    /// The engine saves before every state it runs. EndGame is the leave itself, so it is not
    /// stored: the round before it stays the one to resume.
    /// </summary>
    private void OnSaveGame(BlackjackGameData gameData, BlackjackCardData cardData)
    {
        if (gameData.State == BlackjackState.EndGame)
        {
            return;
        }

        BlackjackSaveData saveData = new BlackjackSaveData();
        saveData.gameData = gameData;
        saveData.cardData = cardData;
        saveData.blackjackInfo = _currentMatch;

        Singleton<SaveAndLoadProxy>.Instance.Save(BLACKJACK_SAVE_KEY, JsonUtility.ToJson(saveData));
    }

    /// <summary>
    /// Reads the stored copy, so a resume never shares objects with an engine that kept playing.
    /// </summary>
    private void LoadGame()
    {
        _saveData = null;
        string saveData = Singleton<SaveAndLoadProxy>.Instance.Load(BLACKJACK_SAVE_KEY);
        if (!string.IsNullOrEmpty(saveData))
        {
            _saveData = JsonUtility.FromJson<BlackjackSaveData>(saveData);
        }
    }

    private void DeleteSaveData()
    {
        Singleton<SaveAndLoadProxy>.Instance.Delete(BLACKJACK_SAVE_KEY);
        _saveData = null;
    }
}
