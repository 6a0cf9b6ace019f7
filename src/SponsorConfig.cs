/*
 * Holds the fixed table of sponsor deals as a list built when the component is created. It has 28
 * entries with ids "0" to "27". Id "0" unlocks on a count of won tournaments, and every other
 * entry unlocks on reputation, with thresholds rising from 1400 to 480000 in id order. Each entry
 * names a reward, an objective with a target count, and two expiry durations: one applied while
 * the deal is active and one while it is only offered. Only these design fields are set here;
 * state, startTime and objectiveCurrentAmount keep their defaults.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A component rather than static data, so each instance builds its own list of new SponsorDeal
/// objects.
/// </summary>
public class SponsorConfig : MonoBehaviour
{
    /// <summary>
    /// Readonly fixes only the list reference; the list and each SponsorDeal in it can still be
    /// changed at runtime. When SponsorInitiator checks deals like these, a REPUTATION deal
    /// qualifies once the reputation, cast to int, reaches triggerAmount, so a rise to 3000
    /// qualifies ids 1 and 2. Reward amounts are base values. CalculatedRewardAmount scales them by
    /// SponsorChipsMultiplier for CHIPS rewards and by SponsorTicketsMultiplier for TICKETS
    /// rewards, which ids 6, 11 and 19 use.
    /// </summary>
    public readonly List<SponsorDeal> sponsorDeals = new List<SponsorDeal>()
        {
            new SponsorDeal
            {
                // expireDurationActive is multiplied by SponsorDurationMultiplier while the deal
                // is active, while expireDurationOffered is added to startTime unscaled. Here the
                // deal stays offered for 3600 and, once active, runs for 28800 times the
                // multiplier. Its TOURNAMENTS_WON trigger is checked by SponsorInitiator against
                // the completed-tournament count, so it qualifies from the fifth completed
                // tournament onward.
                id = "0", triggerType = SponsorTriggerType.TOURNAMENTS_WON,
                triggerAmount = 5, rewardType = SponsorRewardType.CHIPS, rewardAmount = 2000,
                objectiveType = SponsorObjectiveType.TOURNAMENT_FINISH, objectiveTargetAmount = 2,
                expireDurationActive = 28800, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "1", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 1400,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 100,
                objectiveType = SponsorObjectiveType.POKERACTION_BUST, objectiveTargetAmount = 0,
                expireDurationActive = 10800, expireDurationOffered = 86400
            },
            new SponsorDeal
            {
                id = "2", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 2600,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 20000,
                objectiveType = SponsorObjectiveType.TOURNAMENT_WIN, objectiveTargetAmount = 6,
                expireDurationActive = 172800, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "3", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 7000,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 10000,
                objectiveType = SponsorObjectiveType.POKERACTION_ALLIN, objectiveTargetAmount = 30,
                expireDurationActive = 3600, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "4", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 12000, rewardType = SponsorRewardType.CHIPS, rewardAmount = 20000,
                objectiveType = SponsorObjectiveType.HAND_THREE_OF_KIND, objectiveTargetAmount = 1,
                expireDurationActive = 86400, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "5", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 17000, rewardType = SponsorRewardType.CHIPS,
                rewardAmount = 20000, objectiveType = SponsorObjectiveType.TOURNAMENT_WIN, objectiveTargetAmount = 3,
                expireDurationActive = 7200, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "6", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 22500, rewardType = SponsorRewardType.TICKETS, rewardAmount = 2,
                objectiveType = SponsorObjectiveType.STATUS_SYMBOL_ANY, objectiveTargetAmount = 5,
                expireDurationActive = 86400, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "7", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 34300, rewardType = SponsorRewardType.CHIPS, rewardAmount = 500,
                objectiveType = SponsorObjectiveType.POKERACTION_BUST, objectiveTargetAmount = 0,
                expireDurationActive = 3600, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "8", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 46100, rewardType = SponsorRewardType.CHIPS, rewardAmount = 10000,
                objectiveType = SponsorObjectiveType.HAND_STRAIGHT, objectiveTargetAmount = 1,
                expireDurationActive = 86400, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "9", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 57900,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 10000, objectiveType = SponsorObjectiveType.TOURNAMENT_FINISH, objectiveTargetAmount = 4,
                expireDurationActive = 7200, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "10", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 69700, rewardType = SponsorRewardType.CHIPS, rewardAmount = 20000,
                objectiveType = SponsorObjectiveType.POKERACTION_ALLIN, objectiveTargetAmount = 50,
                expireDurationActive = 172800, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "11", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 81500, rewardType = SponsorRewardType.TICKETS, rewardAmount = 1,
                objectiveType = SponsorObjectiveType.TOURNAMENT_WIN, objectiveTargetAmount = 10,
                expireDurationActive = 172800, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "12", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 93300, rewardType = SponsorRewardType.CHIPS, rewardAmount = 10000,
                objectiveType = SponsorObjectiveType.STATUS_SYMBOL_ANY, objectiveTargetAmount = 0,
                expireDurationActive = 3600, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "13", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 111850, rewardType = SponsorRewardType.CHIPS, rewardAmount = 30000,
                objectiveType = SponsorObjectiveType.HAND_FULL_HOUSE, objectiveTargetAmount = 1,
                expireDurationActive = 172800, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "14", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 130400,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 10000,
                objectiveType = SponsorObjectiveType.HAND_THREE_OF_KIND, objectiveTargetAmount = 0,
                expireDurationActive = 14400, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "15", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 148950,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 100000,
                objectiveType = SponsorObjectiveType.POKERACTION_BUST, objectiveTargetAmount = 50,
                expireDurationActive = 86400, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "16", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 167500,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 50000,
                objectiveType = SponsorObjectiveType.POKERACTION_ALLIN, objectiveTargetAmount = 30,
                expireDurationActive = 3600, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "17", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 186050, rewardType = SponsorRewardType.CHIPS, rewardAmount = 100000,
                objectiveType = SponsorObjectiveType.HAND_FOUR_OF_A_KIND, objectiveTargetAmount = 1,
                expireDurationActive = 172800, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "18", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 204600, rewardType = SponsorRewardType.CHIPS, rewardAmount = 100000,
                objectiveType = SponsorObjectiveType.TOURNAMENT_FINISH, objectiveTargetAmount = 0,
                expireDurationActive = 7200, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "19", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 234600, rewardType = SponsorRewardType.TICKETS, rewardAmount = 1,
                objectiveType = SponsorObjectiveType.TOURNAMENT_WIN, objectiveTargetAmount = 7,
                expireDurationActive = 57600, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "20", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 264600, rewardType = SponsorRewardType.CHIPS, rewardAmount = 500000,
                objectiveType = SponsorObjectiveType.HAND_FULL_HOUSE, objectiveTargetAmount = 1,
                expireDurationActive = 18000, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "21", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 294600,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 500000,
                objectiveType = SponsorObjectiveType.POKERACTION_ALLIN, objectiveTargetAmount = 50,
                expireDurationActive = 172800, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "22", triggerType = SponsorTriggerType.REPUTATION,
                triggerAmount = 324600, rewardType = SponsorRewardType.CHIPS, rewardAmount = 100000,
                objectiveType = SponsorObjectiveType.POKERACTION_BUST, objectiveTargetAmount = 0,
                expireDurationActive = 7200, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "23", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 354600,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 500000,
                objectiveType = SponsorObjectiveType.TOURNAMENT_WIN, objectiveTargetAmount = 3,
                expireDurationActive = 10800, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "24", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 384600,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 500000,
                objectiveType = SponsorObjectiveType.POKERACTION_ALLIN, objectiveTargetAmount = 40,
                expireDurationActive = 108000, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "25", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 420000,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 1000000,
                objectiveType = SponsorObjectiveType.HAND_THREE_OF_KIND, objectiveTargetAmount = 1,
                expireDurationActive = 36000, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "26", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 450000,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 1000000,
                objectiveType = SponsorObjectiveType.HAND_FULL_HOUSE, objectiveTargetAmount = 1,
                expireDurationActive = 86400, expireDurationOffered = 3600
            },
            new SponsorDeal
            {
                id = "27", triggerType = SponsorTriggerType.REPUTATION, triggerAmount = 480000,
                rewardType = SponsorRewardType.CHIPS, rewardAmount = 100000,
                objectiveType = SponsorObjectiveType.POKERACTION_BUST, objectiveTargetAmount = 0,
                expireDurationActive = 7200, expireDurationOffered = 3600
            }
        };

}
