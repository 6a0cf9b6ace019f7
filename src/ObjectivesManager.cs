using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed objectives from ObjectivesConfig. Three are offered at a time, each from a different
/// group; the player runs one at a time, and after OBJECTIVES_PER_REFILL activations new ones come
/// only when the refill timer ends. The running objective counts its GameEvents until it reaches
/// its target (completed, reward claimed through the menu) or its end time passes (failed).
/// </summary>
public class ObjectivesManager : Singleton<ObjectivesManager>
{
    private const string SAVE_KEY = "ObjectivesSaveData";
    private const int OBJECTIVES_PER_REFILL = 3;
    private const int OFFERED_AMOUNT = 3;
    private const int REFILL_DURATION = 14400; // 4h in seconds

    /// <summary>
    /// Raised with (currentAmount, previousAmount) of the running objective.
    /// </summary>
    public static Action<int, int> OnObjectiveProgressChanged;
    /// <summary>
    /// Raised by Statistics once it has counted an objective event, with the event's name.
    /// </summary>
    public static Action<string, ObjectiveData> OnObjectiveStatisticsSaved;

    /// <summary>
    /// Everything that must survive a restart. The running objective is a flag plus a copy, since
    /// JsonUtility keeps no null for a nested object.
    /// </summary>
    [Serializable]
    private class ObjectivesSaveData
    {
        public List<string> offeredIds = new List<string>();
        public bool hasActiveObjective;
        public ObjectiveData activeObjective;
        public bool failureReported;
        public int objectivesLeft;
        public int refillEndTime;
    }

    private ObjectivesSaveData _data;
    /// <summary>
    /// Set when the player becomes the big stack bully and kept until the match ends; busts made
    /// meanwhile count for POKER_STATE_BIG_STACK_BULLY.
    /// </summary>
    private bool _isBigStackBully;

    private void Awake()
    {
        Load();

        GameEvents.OnTournamentCompleted += OnTournamentCompleted;
        GameEvents.OnTournamentFinished += OnTournamentFinished;
        GameEvents.OnUserAllin += OnUserAllin;
        GameEvents.OnBustedPlayer += OnBustedPlayer;
        GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
        GameEvents.OnUserHandWon += OnUserHandWon;
        GameEvents.OnUserHandDefeated += OnUserHandDefeated;
        GameEvents.OnPlayerIsOnFire += OnPlayerIsOnFire;
        GameEvents.OnPlayerIsBigStackBully += OnPlayerIsBigStackBully;
        GameEvents.OnUserPotWon += OnUserPotWon;
        // Each new second checks the end time and the refill timer.
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }

    public override void OnDestroy()
    {
        GameEvents.OnTournamentCompleted -= OnTournamentCompleted;
        GameEvents.OnTournamentFinished -= OnTournamentFinished;
        GameEvents.OnUserAllin -= OnUserAllin;
        GameEvents.OnBustedPlayer -= OnBustedPlayer;
        GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
        GameEvents.OnUserHandWon -= OnUserHandWon;
        GameEvents.OnUserHandDefeated -= OnUserHandDefeated;
        GameEvents.OnPlayerIsOnFire -= OnPlayerIsOnFire;
        GameEvents.OnPlayerIsBigStackBully -= OnPlayerIsBigStackBully;
        GameEvents.OnUserPotWon -= OnUserPotWon;
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
        base.OnDestroy();
    }

    public static void ObjectiveStatisticsSaved(string objectiveState, ObjectiveData objectiveData)
    {
        if (OnObjectiveStatisticsSaved != null)
        {
            OnObjectiveStatisticsSaved(objectiveState, objectiveData);
        }
    }

    #region Offers

    /// <summary>
    /// True while the player may still start an objective in this refill period.
    /// </summary>
    public bool AreThereNewObjectives()
    {
        Refill();
        return _data.objectivesLeft > 0;
    }

    /// <summary>
    /// The objectives on offer, drawn once and kept until one is activated. Empty when none are
    /// left until the refill.
    /// </summary>
    public List<ObjectiveData> GetNewObjectives()
    {
        List<ObjectiveData> offered = new List<ObjectiveData>();

        if (!AreThereNewObjectives())
        {
            return offered;
        }

        for (int i = 0; i < _data.offeredIds.Count; i++)
        {
            ObjectiveData config = GetConfigObjective(_data.offeredIds[i]);
            if (config != null)
            {
                offered.Add(config);
            }
        }

        // A save from another table version may name ids that no longer exist; the offer is
        // drawn again then.
        if (offered.Count < OFFERED_AMOUNT)
        {
            offered = DrawOffers();
            _data.offeredIds.Clear();
            for (int i = 0; i < offered.Count; i++)
            {
                _data.offeredIds.Add(offered[i].id);
            }
            Save();
        }

        return offered;
    }

    /// <summary>
    /// Seconds until new objectives come; 0 while some are left.
    /// </summary>
    public int GetRefillDuration()
    {
        Refill();

        if (_data.objectivesLeft > 0)
        {
            return 0;
        }

        return Mathf.Max(0, _data.refillEndTime - TimeManager.Instance.RealTime);
    }

    private void Refill()
    {
        if (_data.objectivesLeft > 0 || TimeManager.Instance.RealTime < _data.refillEndTime)
        {
            return;
        }

        _data.objectivesLeft = OBJECTIVES_PER_REFILL;
        _data.offeredIds.Clear();
        Save();
    }

    /// <summary>
    /// Random entries of the config, at most one per group.
    /// </summary>
    private List<ObjectiveData> DrawOffers()
    {
        List<ObjectiveData> pool = new List<ObjectiveData>(ObjectivesConfig.objectDataList);
        List<ObjectiveData> offered = new List<ObjectiveData>();
        List<ObjectiveGroup> usedGroups = new List<ObjectiveGroup>();

        while (offered.Count < OFFERED_AMOUNT && pool.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, pool.Count);
            ObjectiveData candidate = pool[index];
            pool.RemoveAt(index);

            if (!usedGroups.Contains(candidate.objectiveGroup))
            {
                usedGroups.Add(candidate.objectiveGroup);
                offered.Add(candidate);
            }
        }

        return offered;
    }

    private ObjectiveData GetConfigObjective(string id)
    {
        List<ObjectiveData> list = ObjectivesConfig.objectDataList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == id)
            {
                return list[i];
            }
        }

        return null;
    }

    #endregion

    #region Running objective

    /// <summary>
    /// Starts a copy of the chosen objective, so the shared config entry keeps no progress. Refused
    /// while another one runs or none are left.
    /// </summary>
    public void ActivateObjective(ObjectiveData objectiveData)
    {
        if (objectiveData == null || _data.hasActiveObjective || !AreThereNewObjectives())
        {
            Debug.LogError("[ObjectivesManager] ActivateObjective refused");
            return;
        }

        int realTime = TimeManager.Instance.RealTime;

        ObjectiveData objective = JsonUtility.FromJson<ObjectiveData>(JsonUtility.ToJson(objectiveData));
        objective.currentAmount = 0;
        objective.endTime = realTime + objective.duration;

        _data.activeObjective = objective;
        _data.hasActiveObjective = true;
        _data.failureReported = false;
        _data.offeredIds.Clear();
        _data.objectivesLeft--;

        // The refill timer starts when the last objective of the period is taken.
        if (_data.objectivesLeft == 0)
        {
            _data.refillEndTime = realTime + REFILL_DURATION;
        }

        Save();

        GameEvents.ObjectiveStarted(objective);

        if (_data.objectivesLeft == 0)
        {
            GameEvents.OutOfObjectives();
        }
    }

    /// <summary>
    /// The running objective, also once completed or run out until the menu settles it; null when
    /// none.
    /// </summary>
    public ObjectiveData GetActiveObjective()
    {
        return _data.hasActiveObjective ? _data.activeObjective : null;
    }

    public bool IsCompleted(ObjectiveData objective)
    {
        return objective.currentAmount >= objective.targetAmount;
    }

    /// <summary>
    /// Run out: past its end time without reaching the target. The end second itself still counts.
    /// </summary>
    public bool IsFailed(ObjectiveData objective)
    {
        return !IsCompleted(objective) && TimeManager.Instance.RealTime > objective.endTime;
    }

    /// <summary>
    /// Settles a completed objective and hands it back so the caller pays its reward; null when
    /// there is nothing to claim, so a second call pays nothing.
    /// </summary>
    public ObjectiveData ObjectiveRewardClaimed()
    {
        ObjectiveData objective = GetActiveObjective();

        if (objective == null || !IsCompleted(objective))
        {
            return null;
        }

        ClearActiveObjective();
        return objective;
    }

    /// <summary>
    /// Settles a run-out objective once the player has seen it. The failure is reported here if the
    /// time check has not done so yet.
    /// </summary>
    public void ObjectiveFailed()
    {
        ObjectiveData objective = GetActiveObjective();

        if (objective == null)
        {
            return;
        }

        ReportFailure(objective);
        ClearActiveObjective();
    }

    /// <summary>
    /// The objective's text with its target filled in, e.g. "Win {amount} trophies".
    /// </summary>
    public string GetObjectiveText(ObjectiveData objective)
    {
        string amount = objective.objectiveType == ObjectiveType.WIN_CHIPS
            ? UITools.ShortFormatNumber(objective.targetAmount, false, 10000, 3)
            : objective.targetAmount.ToString();

        return LanguageManager.GetText(objective.objectiveDesciptionKey).Replace("{amount}", amount);
    }

    /// <summary>
    /// Cheat: one step of progress on the running objective.
    /// </summary>
    public void DebugIncreaseProgress()
    {
        ObjectiveData objective = GetActiveObjective();

        if (objective != null)
        {
            AddProgress(objective.objectiveType, 1);
        }
    }

    private void AddProgress(ObjectiveType objectiveType, int amount)
    {
        ObjectiveData objective = GetActiveObjective();

        if (objective == null || objective.objectiveType != objectiveType || amount <= 0 || IsCompleted(objective) || IsFailed(objective))
        {
            return;
        }

        int previousAmount = objective.currentAmount;
        objective.currentAmount = Mathf.Min(objective.targetAmount, previousAmount + amount);
        Save();

        if (OnObjectiveProgressChanged != null)
        {
            OnObjectiveProgressChanged(objective.currentAmount, previousAmount);
        }

        if (IsCompleted(objective))
        {
            GameEvents.ObjectiveCompleted(objective);
        }
    }

    private void OnTimeValueUpdated()
    {
        ObjectiveData objective = GetActiveObjective();

        if (objective != null && IsFailed(objective))
        {
            ReportFailure(objective);
        }

        Refill();
    }

    /// <summary>
    /// Raises ObjectiveFailed once per objective.
    /// </summary>
    private void ReportFailure(ObjectiveData objective)
    {
        if (_data.failureReported)
        {
            return;
        }

        _data.failureReported = true;
        Save();
        GameEvents.ObjectiveFailed(objective);
    }

    private void ClearActiveObjective()
    {
        _data.hasActiveObjective = false;
        _data.activeObjective = null;
        _data.failureReported = false;
        Save();
    }

    #endregion

    #region Game events

    private void OnTournamentCompleted(MatchInfo matchInfo, int amountMatchesCompleted)
    {
        Spot spot = Singleton<MatchManager>.Instance.CurrentSpot;

        // A daily challenge wins no trophy.
        if (spot.spotType == SpotType.DailyChallengeSpot)
        {
            return;
        }

        AddProgress(ObjectiveType.WIN_TROPHIES, 1);

        if (spot.spotType == SpotType.NotoriousSpot)
        {
            AddProgress(ObjectiveType.DEFEAT_WORLDTOP_PLAYERS, 1);
        }
    }

    private void OnTournamentFinished(MatchInfo matchInfo, int amountMatchesFinished, int placeNumber)
    {
        _isBigStackBully = false;

        if (placeNumber == 1 && Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot)
        {
            AddProgress(ObjectiveType.WIN_GOLDEN_TROPHIES, 1);
        }
    }

    private void OnUserAllin()
    {
        AddProgress(ObjectiveType.POKERACTION_ALLIN, 1);
    }

    private void OnBustedPlayer(int amount)
    {
        AddProgress(ObjectiveType.POKERACTION_BUST, amount);

        if (_isBigStackBully)
        {
            AddProgress(ObjectiveType.POKER_STATE_BIG_STACK_BULLY, amount);
        }
    }

    private void OnStatusSymbolBought(StatusSymbolInfo info)
    {
        AddProgress(ObjectiveType.BUY_STATUS_SYMBOL, 1);
    }

    private void OnUserHandWon(HandValue handValue)
    {
        switch (handValue)
        {
            case HandValue.THREE_OF_KIND:
                AddProgress(ObjectiveType.HAND_THREE_OF_KIND, 1);
                break;
            case HandValue.STRAIGHT:
                AddProgress(ObjectiveType.HAND_STRAIGHT, 1);
                break;
            case HandValue.FLUSH:
                AddProgress(ObjectiveType.HAND_FLUSH, 1);
                break;
            case HandValue.FULL_HOUSE:
                AddProgress(ObjectiveType.HAND_FULL_HOUSE, 1);
                break;
            case HandValue.FOUR_OF_A_KIND:
                AddProgress(ObjectiveType.HAND_FOUR_OF_A_KIND, 1);
                break;
        }
    }

    private void OnUserHandDefeated(HandValue handValue)
    {
        switch (handValue)
        {
            case HandValue.THREE_OF_KIND:
                AddProgress(ObjectiveType.DEFEAT_THREE_OF_KIND, 1);
                break;
            case HandValue.STRAIGHT:
                AddProgress(ObjectiveType.DEFEAT_STRAIGHT, 1);
                break;
            case HandValue.FLUSH:
                AddProgress(ObjectiveType.DEFEAT_FLUSH, 1);
                break;
        }
    }

    private void OnPlayerIsOnFire()
    {
        AddProgress(ObjectiveType.POKER_STATE_ONFIRE, 1);
    }

    private void OnPlayerIsBigStackBully()
    {
        _isBigStackBully = true;
    }

    private void OnUserPotWon(long potAmount)
    {
        AddProgress(ObjectiveType.WIN_CHIPS, (int)potAmount);
    }

    #endregion

    #region Save / load

    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_data));
    }

    private void Load()
    {
        string json = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);

        if (!string.IsNullOrEmpty(json))
        {
            _data = JsonUtility.FromJson<ObjectivesSaveData>(json);
        }

        // A first start opens a full period at once.
        if (_data == null)
        {
            _data = new ObjectivesSaveData();
            _data.objectivesLeft = OBJECTIVES_PER_REFILL;
        }
    }

    #endregion
}
