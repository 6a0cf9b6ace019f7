/*
 * Turns game events into sponsor offers. In Start it caches SponsorManager's inactive-deal list
 * and subscribes to GameEvents. Each event maps to a trigger type and a count: completed
 * tournaments to TOURNAMENTS_WON, finished tournaments to TOURNAMENTS_FINISHED, and reputation
 * gains to REPUTATION. Any cached deal of that type whose triggerAmount is at most the count is
 * set to OFFERED through SponsorManager.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SponsorManager))]
public class SponsorInitiator : MonoBehaviour
{
    public delegate void InitiateSponsorDeal(int amount);
    public InitiateSponsorDeal OnInitiateSponsorDeal;

    private SponsorManager _sponsorModel;

    private const int TIME_INACTIVE_TO_ALLOW_SPONSORDEAL = 2;

    private List<SponsorDeal> _inactiveSponsorDeals;
    private int _durationInactive;

    private void Start()
    {
        _sponsorModel = GetComponent<SponsorManager>();
        // Fetched once; later checks scan whatever this reference holds.
        _inactiveSponsorDeals = _sponsorModel.GetInactiveDeals();

        GameEvents.OnGameActivated += OnGameActivated;
        GameEvents.OnUserReputationChanged += OnUserReputationChanged;
        GameEvents.OnTournamentCompleted += OnTournamentCompleted;
        GameEvents.OnTournamentFinished += OnTournamentFinished;
    }

    private void OnDestroy()
    {
        // Removes the handlers added in Start.
        GameEvents.OnGameActivated -= OnGameActivated;
        GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
        GameEvents.OnTournamentCompleted -= OnTournamentCompleted;
        GameEvents.OnTournamentFinished -= OnTournamentFinished;
    }

    private void OnGameActivated(int durationInActive)
    {
        _durationInactive = durationInActive;
    }

    private void Update()
    {
    }

    private void OnTournamentCompleted(MatchInfo matchInfo, int amountMatchesCompleted)
    {
        // Do not offer sponsors after a daily challenge
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) return;
        
        // The completed-tournament count is compared against TOURNAMENTS_WON thresholds.
        CheckAllInactiveSponsors(amountMatchesCompleted, SponsorTriggerType.TOURNAMENTS_WON);
    }

    private void OnTournamentFinished(MatchInfo matchInfo, int amountMatchesFinished, int placeNumber)
    {
        // Do not offer sponsors after a daily challenge
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) return;
        
        CheckAllInactiveSponsors(amountMatchesFinished, SponsorTriggerType.TOURNAMENTS_FINISHED);
    }

    private void OnUserReputationChanged(float reputationBefore, float currentReputation)
    {
        // Only increases count. The new reputation is truncated to int, so 2599.9 does not reach a
        // 2600 threshold.
        if (reputationBefore >= currentReputation) return;

        CheckAllInactiveSponsors((int) currentReputation, SponsorTriggerType.REPUTATION);
    }

    /// <summary>
    /// Collects the matches first and changes state afterwards, so the scan is unaffected if
    /// SetState edits the inactive list. A deal matching several of the given types would be
    /// collected once per type.
    /// </summary>
    private void CheckAllInactiveSponsors(int triggerAmount, params SponsorTriggerType[] sponsorTriggerTypes)
    {
        List<SponsorDeal> dealsToMakeOffers = new List<SponsorDeal>();

        for (int i = 0; i < _inactiveSponsorDeals.Count; i++)
        {
            SponsorDeal inactiveSponsorDeal = _inactiveSponsorDeals[i];

            for (int j = 0; j < sponsorTriggerTypes.Length; j++)
            {
                if (inactiveSponsorDeal.triggerType == sponsorTriggerTypes[j] &&
                    inactiveSponsorDeal.triggerAmount <= triggerAmount)
                {
                    dealsToMakeOffers.Add(inactiveSponsorDeal);
                }
            }
        }

        for (int i = 0; i < dealsToMakeOffers.Count; i++)
        {
            Debug.Log("OFFER DEAL " + dealsToMakeOffers[i].id);
            _sponsorModel.SetState(dealsToMakeOffers[i], SponsorState.OFFERED);
        }
    }
}
