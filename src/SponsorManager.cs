/*
 * Keeps sponsor deals in per-state lists and moves them between those lists. On Awake the single
 * instance loads each configured deal from save, or falls back to the config copy as inactive. It
 * marks expired deals removed and sorts every deal into the inactive, offered or removed list, or
 * into a fixed three-slot active list. SetState is the path for later changes: it takes the deal
 * out of its old list, puts it in the new one, raises the static events and saves the deal as JSON
 * under its id. Upgrade multipliers come from completed status-symbol categories and are stored as
 * floats keyed by upgrade type name; the slot multiplier decides how many active slots are
 * unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Each state except ACTIVE has its own list; ACTIVE deals sit in the fixed slots of
/// _activeSponsorDeals.
/// </summary>
public enum SponsorState
{
    INACTIVE,
    OFFERED,
    ACTIVE,
    REMOVED
}

public enum SponsorType
{
    ONCE,
    PERMANENT
}

public enum SponsorRewardType
{
    CHIPS,
    TICKETS
}

public enum SponsorTriggerType
{
    REPUTATION,
    TOURNAMENT_WIN,
    TOURNAMENT_AMOUNT,
    TOURNAMENTS_WON,
    TOURNAMENTS_FINISHED
}

public enum SponsorObjectiveType
{
    HAND_ROYAL_FLUSH,
    HAND_STRAIGHT_FLUSH,
    HAND_FOUR_OF_A_KIND,
    HAND_FULL_HOUSE,
    HAND_FLUSH,
    HAND_STRAIGHT,
    HAND_THREE_OF_KIND,
    HAND_TWO_PAIR, 
    HAND_PAIR,
    HAND_HIGH_CARD,
    POKERACTION_ALLIN,
    POKERACTION_BUST,
    POKERACTION_WINCHIPS,
    POKERACTION_WINTICKETS,
    TOURNAMENT_FINISH,
    TOURNAMENT_WIN,
    STATUS_SYMBOL_ANY
}

public enum SponsorNotificationType
{
    OFFER,
    REWARD,
    REMOVED,
    EXPIRED
}

/// <summary>
/// NONE, like any value without a case in OnStatusCategoryCompleted, leaves the stored multipliers
/// untouched when a category completes.
/// </summary>
public enum SponsorUpgradeType
{
    CHIPS_MULTIPLIER,
    TICKETS_MULTIPLIER,
    DURATION_MULTIPLIER,
    SLOT_UNLOCK_MULTIPLIER,
    NONE
}

[RequireComponent (typeof(SponsorConfig))]
public class SponsorManager : MonoBehaviour
{
    /// <summary>
    /// Static so that listeners can subscribe without an instance; the events raised in this class
    /// are checked for null first.
    /// </summary>
    public static System.Action<SponsorDeal> OnSponsorOffered;
    public static System.Action<SponsorDeal> OnSponsorRemoved;
    public static System.Action<SponsorDeal, int> OnSponsorActivated;
    public static System.Action<SponsorDeal> OnSponsorObjectiveAmountChanged;
    public static System.Action<SponsorDeal> OnSponsorMessage;

    static SponsorManager _instance = null;
    public static SponsorManager Instance{get{return _instance;}}
    /// <summary>
    /// Upper bound on the offered list; ProcessOfferedList removes the oldest offer when a new one
    /// pushes the count above it.
    /// </summary>
    private int MAX_OFFERED_DEALS = 5;

    /// <summary>
    /// Fixed-length slot list in which null marks an empty slot. It keeps the same length so that a
    /// slot index stays stable for OnSponsorActivated and IsSlotLocked.
    /// </summary>
    [SerializeField]
    private List<SponsorDeal> _activeSponsorDeals;
    [SerializeField]
    private List<SponsorDeal> _removedSponsorDeals;
    [SerializeField]
    private List<SponsorDeal> _offeredSponsorDeals;
    [SerializeField]
    internal List<SponsorDeal> _inactiveSponsorDeals;

    SponsorConfig _sponsorConfig;

    void Awake()
    {
        // A second manager destroys itself before loading or subscribing, leaving the first
        // instance and its lists in place.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        
        _sponsorConfig = GetComponent<SponsorConfig>();
        
        LoadSponsorLists();

        // Unsubscribed in OnDestroy so the static event does not keep calling a destroyed manager.
        StatusSymbolManager.OnCategoryCompleted += OnStatusCategoryCompleted;

        DontDestroyOnLoad(gameObject);
    }

	/// <summary>
	/// Rebuilds all lists from save and config. The lists are new objects, so a list reference
	/// obtained earlier from a Get method is not updated.
	/// </summary>
	public void Reset(){
		LoadSponsorLists ();
	}
   
    void OnDestroy()
    {
        StatusSymbolManager.OnCategoryCompleted -= OnStatusCategoryCompleted;
    }

    void Update()
    {

    }

    /// <summary>
    /// Builds a deal that is not in SponsorConfig and offers it, so the deal lives only in the
    /// offered list and under its own save key.
    /// </summary>
    public void AddTestSponsor()
    {
        SponsorDeal sponsorDeal = new SponsorDeal()
        {
            id = "1",
            triggerType = SponsorTriggerType.REPUTATION,
            triggerAmount = 1400,
            rewardType = SponsorRewardType.CHIPS,
            rewardAmount = 100,
            objectiveType = SponsorObjectiveType.TOURNAMENT_FINISH,
            objectiveTargetAmount = 1,
            expireDurationActive = 10800,
            expireDurationOffered = 86400,
        };
        SetState(sponsorDeal, SponsorState.OFFERED);
        SendSponsorNotification(sponsorDeal, SponsorNotificationType.OFFER);
    }

    #region Upgrades

    public float SponsorChipsMultiplier
    {
        get{ return GetUpgradeMultiplierAmount (SponsorUpgradeType.CHIPS_MULTIPLIER); }
    }

    public int SponsorTicketsMultiplier
    {
        get{ return (int)GetUpgradeMultiplierAmount (SponsorUpgradeType.TICKETS_MULTIPLIER); }
    }

    public float SponsorDurationMultiplier
    {
        get{ return GetUpgradeMultiplierAmount (SponsorUpgradeType.DURATION_MULTIPLIER); }
    }

    /// <summary>
    /// Number of unlocked active slots; with no saved upgrade, the default multiplier of 1 unlocks
    /// only slot 0.
    /// </summary>
    private int SponsorAvailableSlotsAmount
    {
        get{ return (int)GetUpgradeMultiplierAmount (SponsorUpgradeType.SLOT_UNLOCK_MULTIPLIER); }
    }

    private void SetUpgradeMultiplierAmount(float upgradeAmount, SponsorUpgradeType upgradeType)
    {
        string saveKey = upgradeType.ToString();
        Singleton<SaveAndLoadProxy>.Instance.SaveFloat(saveKey, upgradeAmount);
    }

    /// <summary>
    /// Returns 1 when nothing is saved under this type's name, which is the neutral multiplier and
    /// also means one open slot.
    /// </summary>
    public float GetUpgradeMultiplierAmount(SponsorUpgradeType upgradeType)
    {
        string saveKey = upgradeType.ToString();
        if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(saveKey))
        {
            return 1f;
        }
        return Singleton<SaveAndLoadProxy>.Instance.LoadFloat(saveKey);
    }

    private void OnStatusCategoryCompleted(StatusSymbolCategory category)
    {
        // Chip, ticket and duration multipliers replace the stored value, while slot unlocks add
        // to it: a stored 1 plus an upgrade of 1 saves 2, which unlocks slots 0 and 1.
        switch (category.sponsorUpgradeType)
        {
            case SponsorUpgradeType.DURATION_MULTIPLIER:
            case SponsorUpgradeType.CHIPS_MULTIPLIER:
            case SponsorUpgradeType.TICKETS_MULTIPLIER:
                SetUpgradeMultiplierAmount(category.sponsorUpgradeAmount, category.sponsorUpgradeType);
                break;
            case SponsorUpgradeType.SLOT_UNLOCK_MULTIPLIER:
                float currentAmount = GetUpgradeMultiplierAmount(category.sponsorUpgradeType);
                SetUpgradeMultiplierAmount(category.sponsorUpgradeAmount + currentAmount, category.sponsorUpgradeType);
                break;  
        }
    }



    /// <summary>
    /// Turns a multiplier into a whole-percent bonus: 1.25 gives 25 and 1 gives 0, and the int cast
    /// drops any fraction.
    /// </summary>
    public int GetUpgradeBonus(float multiplier)
    {
        return (int)((multiplier - 1f) * 100);
    }

    #endregion

    public void SetState(SponsorDeal sponsorDeal, SponsorState state)
    {
        // Setting the state the deal already has does nothing, so no event fires and nothing is
        // saved.
        if (sponsorDeal.state == state)
        {
            return;
        }

        SponsorState previousState = sponsorDeal.state;

        switch (sponsorDeal.state)
        {
            case SponsorState.INACTIVE:
                _inactiveSponsorDeals.Remove (sponsorDeal);
                break;
            case SponsorState.OFFERED:
                _offeredSponsorDeals.Remove (sponsorDeal);
                break;
            // The active slot is set to null instead of being removed, so the other slots keep
            // their indices.
            case SponsorState.ACTIVE:
                for (int i = 0; i < _activeSponsorDeals.Count; i++)
                {
                    SponsorDeal activeSponsorDeal = _activeSponsorDeals [i];
                    if (activeSponsorDeal == sponsorDeal)
                    {
                        _activeSponsorDeals [i] = null;
                        break;
                    }
                }
                break;
            case SponsorState.REMOVED:
                _removedSponsorDeals.Remove (sponsorDeal);
                break;
        }

        // The state changes between the two switches, so the first switch sees the old state and
        // the second sees the new one.
        sponsorDeal.state = state;

        switch (sponsorDeal.state)
        {
            case SponsorState.INACTIVE:
                _inactiveSponsorDeals.Add (sponsorDeal);
                break;
            case SponsorState.OFFERED:
                _offeredSponsorDeals.Add (sponsorDeal);
                // startTime is stamped on each offer and again on activation below.
                sponsorDeal.startTime = TimeManager.Instance.RealTime;
                // May call SetState recursively to remove the oldest offer. The new deal was
                // appended last, so once the list holds more than MAX_OFFERED_DEALS entries, the
                // new deal is never the one at index 0.
                ProcessOfferedList();
                if (OnSponsorOffered != null)
                {
                    OnSponsorOffered(sponsorDeal);
                }
                // The offer popup appears only once the player has won more than 5 matches;
                // OnSponsorOffered above fires regardless.
                if (Statistics.Instance.data.totalMatchesWon > 5)
                {
                    SendSponsorNotification(sponsorDeal, SponsorNotificationType.OFFER);
                }
                break;
            case SponsorState.ACTIVE:
                // Takes the first slot that is empty (null, or a deal with no id) and unlocked.
                // With two unlocked slots and slot 0 taken, the deal goes to slot 1. If no such
                // slot exists, the deal's state is still ACTIVE but it is placed in no list.
                for (int i = 0; i < _activeSponsorDeals.Count; i++)
                {
                    SponsorDeal activeSponsorDeal = _activeSponsorDeals [i];
                    if (activeSponsorDeal == null || string.IsNullOrEmpty(activeSponsorDeal.id))
                    {
                        if (!IsSlotLocked(i))
                        {
                            _activeSponsorDeals [i] = sponsorDeal;
                            sponsorDeal.startTime = TimeManager.Instance.RealTime;
                            if (OnSponsorActivated != null)
                            {
                                OnSponsorActivated(sponsorDeal, i);
                                GameEvents.SponsorActivated(sponsorDeal);
                            }
                            // Depends on position, not on how many slots are occupied: it fires
                            // whenever the last index is the one filled.
                            if (i == _activeSponsorDeals.Count - 1)
                            {
                                GameEvents.SponsorSlotsFull(sponsorDeal);
                            }
                            break;
                        }
                    }
                }
                break;
            case SponsorState.REMOVED:
                _removedSponsorDeals.Add (sponsorDeal);
                if (OnSponsorRemoved != null)
                {
                    OnSponsorRemoved(sponsorDeal);
                }
                break;
        }

        // Only the deal passed in is saved here; a deal removed through ProcessOfferedList is
        // saved by its own nested SetState call.
        Save(sponsorDeal);
    }

    private void ProcessOfferedList()
    {
        Debug.Log("ProcessOfferedList REMOVE 1");
        // Removes at most one offer per call; each move to OFFERED adds one deal and then runs
        // this check at once, so the list settles back at the limit.
        if (_offeredSponsorDeals.Count > MAX_OFFERED_DEALS)
        {
            Debug.Log("ProcessOfferedList REMOVE 2");
            SetState(_offeredSponsorDeals[0], SponsorState.REMOVED);
        }
    }
    
    #region save load

    /// <summary>
    /// The key is built only from the id, so two deals sharing an id overwrite each other's saved
    /// data.
    /// </summary>
    private string GetSponsorSaveKey(string sponsorId)
    {
        return "sponsor_" + sponsorId;
    }

    /// <summary>
    /// Serializes the whole deal with JsonUtility; LoadSponsorLists reads this back through Load to
    /// place the deal in its list.
    /// </summary>
    public void Save(SponsorDeal sponsorDeal)
    {
        string sponsorString = JsonUtility.ToJson (sponsorDeal);
        Singleton<SaveAndLoadProxy>.Instance.Save(GetSponsorSaveKey(sponsorDeal.id), sponsorString);
    }

    /// <summary>
    /// Returns null when nothing, or an empty string, is saved for the id; LoadSponsorLists then
    /// uses the configured deal as inactive.
    /// </summary>
    public SponsorDeal Load(string sponsorId)
    {
        string sponsorString = Singleton<SaveAndLoadProxy>.Instance.Load(GetSponsorSaveKey(sponsorId));
        if (string.IsNullOrEmpty(sponsorString))
        {
            return null;
        }
        return JsonUtility.FromJson<SponsorDeal>(sponsorString);
    }
    #endregion

    private void LoadSponsorLists()
    {
        // Three slots exist regardless of upgrades; IsSlotLocked decides which of them can be
        // filled.
        _activeSponsorDeals = new List<SponsorDeal>()
        {
            null,
            null,
            null,
        };

        _offeredSponsorDeals = new List<SponsorDeal>();
        _inactiveSponsorDeals = new List<SponsorDeal>();
        _removedSponsorDeals = new List<SponsorDeal>();

        int currentRealTime = TimeManager.Instance.RealTime;
        // Only deals listed in SponsorConfig are loaded, so a saved deal whose id is no longer
        // configured is never read.
        List<SponsorDeal> sponsorDeals = new List<SponsorDeal>(_sponsorConfig.sponsorDeals);
        for (int i = 0; i < sponsorDeals.Count; i++)
        {
            SponsorDeal defaultSponsorDeal = sponsorDeals[i];
            SponsorDeal sponsorDeal = Load(defaultSponsorDeal.id);
            if (sponsorDeal != null)
            {
                // EXPIRED SPONSOR DEALS ARE REMOVED
                if (currentRealTime > sponsorDeal.CalculatedExpireTime)
                {
                    // The state is set directly instead of through SetState, so no removal event
                    // fires while loading.
                    sponsorDeal.state = SponsorState.REMOVED;
                    Save(sponsorDeal);
                }

                switch (sponsorDeal.state)
                {
                    case SponsorState.INACTIVE:
                        _inactiveSponsorDeals.Add(sponsorDeal);
                        break;
                    case SponsorState.OFFERED:
                        _offeredSponsorDeals.Add(sponsorDeal);
                        break;
                    // Placed in the first empty unlocked slot, in config order; when every such
                    // slot is taken or locked, the deal is kept in no list.
                    case SponsorState.ACTIVE:
                        for (int s = 0; s < _activeSponsorDeals.Count; s++)
                        {
                            SponsorDeal activeSponsorDeal = _activeSponsorDeals [s];
                            if (activeSponsorDeal == null || string.IsNullOrEmpty(activeSponsorDeal.id))
                            {
                                if (!IsSlotLocked(s))
                                {
                                    _activeSponsorDeals [s] = sponsorDeal;
                                    break;
                                }
                            }
                        }
                        break;
                    case SponsorState.REMOVED:
                        _removedSponsorDeals.Add(sponsorDeal);
                        break;
                }
            }
            else
            {
                // The configured instance is added as it is, not copied, so later changes to this
                // deal also change the SponsorConfig entry.
                _inactiveSponsorDeals.Add(defaultSponsorDeal);
            }
        }
    }

    /// <summary>
    /// Counts null slots that are unlocked. With slots [deal, null, null] and two unlocked, only
    /// slot 1 counts and the result is 1. A slot holding a deal with an empty id is not counted
    /// here, although SetState would fill it.
    /// </summary>
    public int GetEmptySlotAmount()
    {
        int emptyAmount = 0;
        for (int i = 0; i < _activeSponsorDeals.Count; i++)
        {
            SponsorDeal activeSponsorDeal = _activeSponsorDeals [i];
            if (_activeSponsorDeals [i] == null && !IsSlotLocked(i))
            {
                emptyAmount ++;
            }
        }

        return emptyAmount;
    }

    /// <summary>
    /// Returns the live slot list, nulls included, so callers see slot changes made by SetState,
    /// and any edit they make changes the manager's own state.
    /// </summary>
    public List<SponsorDeal> GetActiveSponsors()
    {
        return _activeSponsorDeals;
    }

    public List<SponsorDeal> GetOfferedSponsors()
    {
        return _offeredSponsorDeals;
    }

    public List<SponsorDeal> GetInactiveDeals()
    {
        return _inactiveSponsorDeals;
    }

    /// <summary>
    /// Slots at or past the unlocked count are locked; the float multiplier is truncated, so 2.5
    /// unlocks slots 0 and 1.
    /// </summary>
    public bool IsSlotLocked(int index)
    {
        if (index >= SponsorAvailableSlotsAmount)
        {
            return true;
        }
		return false;
    }

    /// <summary>
    /// Offers open the notification menu; every other notification type only raises
    /// OnSponsorMessage.
    /// </summary>
    public void SendSponsorNotification(SponsorDeal sponsorDeal, SponsorNotificationType notificationType)
    {
        if (notificationType == SponsorNotificationType.OFFER)
        {
            MenuManager.Instance.Show<SponsorNotificationMenu>(sponsorDeal, notificationType);
        }
        else
        {
            if (OnSponsorMessage != null)
            {
                OnSponsorMessage(sponsorDeal);
            }
        }
    }


    /// <summary>
    /// Joins the localized WIN text, the reward text and the objective text with single spaces.
    /// </summary>
    public string GetTotalText(SponsorDeal sponsorDeal)
    {
        return LanguageManager.GetText("WIN") + " " + GetRewardText(sponsorDeal) + " " + GetObjectiveText(sponsorDeal);
    }

    /// <summary>
    /// Chips and tickets pass different second arguments to ShortFormatNumber; a reward type
    /// without a case gives an empty string.
    /// </summary>
    public string GetRewardText(SponsorDeal sponsorDeal)
    {
        string rewardText = string.Empty;
        switch (sponsorDeal.rewardType)
        {
            case SponsorRewardType.CHIPS:
                rewardText =  UITools.ShortFormatNumber(sponsorDeal.CalculatedRewardAmount, true);
                rewardText += " " + LanguageManager.GetText("CHIPS").ToUpper();
                break;
            case SponsorRewardType.TICKETS:
                rewardText = UITools.ShortFormatNumber(sponsorDeal.CalculatedRewardAmount, false);
                rewardText += " " + LanguageManager.GetText("TICKETS").ToUpper();
                break;
        }
        
        return rewardText;
    }

    public string GetObjectiveText(SponsorDeal sponsorDeal)
    {
        string objectiveText = string.Empty;
        // A target of zero selects the FOREACH texts, matching SponsorProgressChecker, which
        // rewards such a deal on every progress step.
        bool hasAmount = sponsorDeal.objectiveTargetAmount > 0;
        switch (sponsorDeal.objectiveType)
        {
            case SponsorObjectiveType.HAND_ROYAL_FLUSH:
            case SponsorObjectiveType.HAND_STRAIGHT_FLUSH:
            case SponsorObjectiveType.HAND_FOUR_OF_A_KIND:
            case SponsorObjectiveType.HAND_FULL_HOUSE:
            case SponsorObjectiveType.HAND_FLUSH:
            case SponsorObjectiveType.HAND_STRAIGHT:
            case SponsorObjectiveType.HAND_THREE_OF_KIND:
            case SponsorObjectiveType.HAND_TWO_PAIR:
            case SponsorObjectiveType.HAND_PAIR:
            case SponsorObjectiveType.HAND_HIGH_CARD:
                // The language key is the enum name without its prefix, so HAND_FULL_HOUSE looks
                // up FULL_HOUSE.
                string handName = sponsorDeal.objectiveType.ToString().Replace ("HAND_", string.Empty);
                string handText = LanguageManager.GetText(handName);
                
				Debug.Log ("handName " + handName + " " + sponsorDeal.objectiveType.ToString());
                if (hasAmount)
                {
                    // Replaces the {amount} and {hand} placeholders in the localized template; a
                    // template that lacks one keeps its text unchanged.
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_AMOUNT_WIN_HAND").Replace("{amount}", sponsorDeal.objectiveTargetAmount.ToString()).Replace("{hand}", handText);
					Debug.Log ("GetObjectiveText " + objectiveText);
                }
                else
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_FOREACH_WIN_HAND").Replace("{hand}", handText);
                }
                break;
            case SponsorObjectiveType.POKERACTION_ALLIN:
                if (hasAmount)
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_AMOUNT_ALLIN").Replace("{amount}", sponsorDeal.objectiveTargetAmount.ToString());
                }
                else
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_FOREACH_ALLIN");
                }
                break;
            case SponsorObjectiveType.POKERACTION_BUST:
                if (hasAmount)
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_AMOUNT_BUST_PLAYERS").Replace("{amount}", sponsorDeal.objectiveTargetAmount.ToString());
                }
                else
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_FOREACH_BUST_PLAYERS");
                }
                break;
            case SponsorObjectiveType.POKERACTION_WINCHIPS:
                if (hasAmount)
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_AMOUNT_WIN_AMOUNT").Replace("{amount}", sponsorDeal.objectiveTargetAmount.ToString()).Replace("{items}", LanguageManager.GetText("CHIPS"));
                }
                else
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_FOREACH_WIN_AMOUNT").Replace("{items}", LanguageManager.GetText("CHIPS"));
                }
                break;
            case SponsorObjectiveType.POKERACTION_WINTICKETS:
                if (hasAmount)
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_AMOUNT_WIN_AMOUNT").Replace("{amount}", sponsorDeal.objectiveTargetAmount.ToString()).Replace("{items}", LanguageManager.GetText("TICKETS"));
                }
                else
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_FOREACH_WIN_AMOUNT").Replace("{items}", LanguageManager.GetText("TICKETS"));
                }
                break;
            case SponsorObjectiveType.TOURNAMENT_FINISH:
                if (hasAmount)
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_AMOUNT_FINISH_TOURNAMENTS").Replace("{amount}", sponsorDeal.objectiveTargetAmount.ToString());
                }
                else
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_FOREACH_FINISH_TOURNAMENTS");
                }
                break;
            // The amount text uses the plural TOURNAMENTS key, while the per-win text uses the
            // singular TOURNAMENT key.
            case SponsorObjectiveType.TOURNAMENT_WIN:
                if (hasAmount)
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_AMOUNT_WIN_AMOUNT").Replace("{amount}", sponsorDeal.objectiveTargetAmount.ToString()).Replace("{items}", LanguageManager.GetText("TOURNAMENTS"));
                }
                else
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_FOREACH_WIN_AMOUNT").Replace("{items}", LanguageManager.GetText("TOURNAMENT"));
                }
                break;
            case SponsorObjectiveType.STATUS_SYMBOL_ANY:
                if (hasAmount)
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_AMOUNT_BUY_STATUS_SYMBOL_ANY").Replace("{amount}", sponsorDeal.objectiveTargetAmount.ToString());
                }
                else
                {
                    objectiveText = LanguageManager.GetText("SPONSOR_OBJECTIVE_FOREACH_BUY_STATUS_SYMBOL_ANY");
                }
                break;
        }
            
        return objectiveText;
    }
}
