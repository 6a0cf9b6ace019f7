/*
 * Turns gameplay events into progress on active sponsor deals. It subscribes to the static
 * GameEvents in Awake and unsubscribes in OnDestroy. Each handler maps its event to one objective
 * type and an increment, and CheckAllActiveSponsorDeals adds that increment to every slotted deal
 * with that objective. Progress is saved after each increment. A deal with a positive target is
 * moved to REMOVED through SponsorManager and rewarded when it reaches the target; a deal with a
 * zero target is rewarded on every increment and stays active.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(SponsorManager))]
public class SponsorProgressChecker : MonoBehaviour {

    List<SponsorDeal> _activeSponsorDeals;
    SponsorManager _sponsorManager;

    void Awake()
    {
        _sponsorManager = GetComponent<SponsorManager> ();
        // Keeps SponsorManager's own slot list, so slots filled or emptied by SetState show up
        // here without fetching the list again. SponsorManager must have built its lists before
        // this runs.
        _activeSponsorDeals = _sponsorManager.GetActiveSponsors();
        HandleListeners(true);
    }

    void OnDestroy()
    {
        HandleListeners(false);
    }

    /// <summary>
    /// Adds or removes the same seven handlers, so OnDestroy undoes exactly what Awake did.
    /// </summary>
    private void HandleListeners(bool add)
    {
        if (add)
        {
            GameEvents.OnTournamentCompleted += OnTournamentCompleted;
            GameEvents.OnTournamentFinished += OnTournamentFinished;
            GameEvents.OnUserAllin += OnUserAllin;
            GameEvents.OnUserBustedPlayer += OnUserBustedPlayer;
            GameEvents.OnUserChipsWon += OnUserWonChips;
            GameEvents.OnUserHandWon += OnUserHandWon;
            GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
        }
        else
        {
            GameEvents.OnTournamentCompleted -= OnTournamentCompleted;
            GameEvents.OnTournamentFinished -= OnTournamentFinished;
            GameEvents.OnUserAllin -= OnUserAllin;
            GameEvents.OnUserBustedPlayer -= OnUserBustedPlayer;
            GameEvents.OnUserChipsWon -= OnUserWonChips;
            GameEvents.OnUserHandWon -= OnUserHandWon;
            GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// A completed (won) tournament counts for TOURNAMENT_WIN deals.
    /// </summary>
    private void OnTournamentCompleted(MatchInfo matchInfo, int amountMatchesCompleted)
    {
        CheckAllActiveSponsorDeals(1, SponsorObjectiveType.TOURNAMENT_WIN);
    }

    private void OnTournamentFinished(MatchInfo matchInfo, int amountMatchesFinished, int placeNumber)
    {
        CheckAllActiveSponsorDeals(1, SponsorObjectiveType.TOURNAMENT_FINISH);
    }

    private void OnUserAllin()
    {
        CheckAllActiveSponsorDeals(1, SponsorObjectiveType.POKERACTION_ALLIN);
    }

    /// <summary>
    /// Each HandValue maps to the HAND_ objective of the same name; values without a case add no
    /// progress.
    /// </summary>
    private void OnUserHandWon(HandValue handValue)
    {
        switch(handValue)
        {
            case HandValue.ROYAL_FLUSH:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_ROYAL_FLUSH);
                break;
            case HandValue.STRAIGHT_FLUSH:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_STRAIGHT_FLUSH);
                break;
            case HandValue.FOUR_OF_A_KIND:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_FOUR_OF_A_KIND);
                break;
            case HandValue.FULL_HOUSE:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_FULL_HOUSE);
                break;
            case HandValue.FLUSH:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_FLUSH);
                break;
            case HandValue.STRAIGHT:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_STRAIGHT);
                break;
            case HandValue.THREE_OF_KIND:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_THREE_OF_KIND);
                break;
            case HandValue.TWO_PAIR:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_TWO_PAIR);
                break;
            case HandValue.PAIR:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_PAIR);
                break;
            case HandValue.HIGH_CARD:
                CheckAllActiveSponsorDeals(1, SponsorObjectiveType.HAND_HIGH_CARD);
                break;
        }

    }
    
    /// <summary>
    /// Zero or negative wins are ignored. Otherwise the full chip amount counts as progress, so
    /// wins of 400 and then 700 meet a 1000-chip target.
    /// </summary>
    private void OnUserWonChips(int chipsWonAmount)
    {
        if (chipsWonAmount <= 0)
        {
            return;
        }
        CheckAllActiveSponsorDeals(chipsWonAmount, SponsorObjectiveType.POKERACTION_WINCHIPS);
    }

    private void OnUserBustedPlayer()
    {
        CheckAllActiveSponsorDeals(1, SponsorObjectiveType.POKERACTION_BUST);
    }

    private void OnStatusSymbolBought(StatusSymbolInfo statusSymbolInfo)
    {
        CheckAllActiveSponsorDeals(1, SponsorObjectiveType.STATUS_SYMBOL_ANY);
    }

    /// <summary>
    /// Walks the slots from last to first and skips empty ones. SetState nulls a completed deal's
    /// slot in place rather than removing it, so the loop indices stay valid. The params array lets
    /// one event count toward several objective types, though every handler here passes one.
    /// </summary>
    private void CheckAllActiveSponsorDeals(int incremental = 1, params SponsorObjectiveType[] sponsorObjectiveType)
    {
        for (int i = _activeSponsorDeals.Count -1 ; i >= 0; i--)
        {
            SponsorDeal activeSponsorDeal = _activeSponsorDeals [i];

			if (activeSponsorDeal == null || string.IsNullOrEmpty (activeSponsorDeal.id))
				continue;
            
            for(int s = 0; s < sponsorObjectiveType.Length; s++){
				Debug.Log ("sponsorDeal = " + activeSponsorDeal);
				Debug.Log (activeSponsorDeal.objectiveType + " ------ " + sponsorObjectiveType [s] + " " + s);
				if (activeSponsorDeal.objectiveType == sponsorObjectiveType [s])
                {
                    UpdatebjectiveProgress(incremental, _activeSponsorDeals [i]);
                }
            }
        }
    }

    /// <summary>
    /// Progress is saved before the target check. With a target of 3 and a current amount of 2, an
    /// increment of 1 reaches 3, so the deal is first removed from its slot and then rewarded once,
    /// and later events no longer find it. A target of 0 rewards on every call and never removes
    /// the deal.
    /// </summary>
    public void UpdatebjectiveProgress(int incremental, SponsorDeal sponsorDeal)
    {
        Debug.Log (">>>>> A UpdatebjectiveProgress " + sponsorDeal + " " + incremental);
        AddObjectiveCurrentAmount(sponsorDeal, incremental);
        Debug.Log (">>>>> B UpdatebjectiveProgress " + sponsorDeal + " " + incremental);
        if (sponsorDeal.objectiveTargetAmount > 0)
        {
            if (sponsorDeal.objectiveCurrentAmount >= sponsorDeal.objectiveTargetAmount)
            {
                _sponsorManager.SetState(sponsorDeal, SponsorState.REMOVED);
                GiveReward(sponsorDeal);
            }
        }
        else
        {
            GiveReward(sponsorDeal);
        }
    }

    /// <summary>
    /// Adds CalculatedRewardAmount to the player's chips or tickets and to the matching HUD
    /// counter. It then fires the reward game event and sends a REWARD notification, which goes to
    /// OnSponsorMessage rather than the offer menu.
    /// </summary>
    private void GiveReward(SponsorDeal sponsorDeal)
    {
		Debug.Log (">>>>> Give Reward " + sponsorDeal);
        switch (sponsorDeal.rewardType)
        {
            case SponsorRewardType.CHIPS:
                PlayerManager.Instance.UserChips += sponsorDeal.CalculatedRewardAmount;
                HUD.Instance.AddFakeChips(sponsorDeal.CalculatedRewardAmount);
                break;
            case SponsorRewardType.TICKETS:
                PlayerManager.Instance.UserTickets += sponsorDeal.CalculatedRewardAmount;
                HUD.Instance.AddFakeTickets(sponsorDeal.CalculatedRewardAmount);
                break;
        }
        GameEvents.SponsorReward(sponsorDeal);
        _sponsorManager.SendSponsorNotification(sponsorDeal, SponsorNotificationType.REWARD);
    }


    /// <summary>
    /// Public entry that changes progress without checking the target, so on its own it triggers no
    /// reward or removal.
    /// </summary>
    public void AddObjectiveCurrentAmount(SponsorDeal sponsorDeal, int incremental)
    {
        sponsorDeal.objectiveCurrentAmount += incremental;
        _sponsorManager.Save(sponsorDeal);
    }

}
