/*
 * Serializable record of one sponsor deal: fixed design fields plus runtime state, start time and
 * progress. Expiry and reward values are derived using SponsorManager multipliers, and ToString
 * renders the public fields as JSON.
 */
using System;
using UnityEngine;

[Serializable]
public class SponsorDeal
{
    public string id;
    public SponsorState state;
    public SponsorRewardType rewardType;
    public int rewardAmount;
    public SponsorObjectiveType objectiveType;
    public int objectiveTargetAmount;
    public int objectiveCurrentAmount;
    public int startTime;
    public int expireDurationActive;
    public int expireDurationOffered;
    public SponsorTriggerType triggerType;
    public int triggerAmount;

    /// <summary>
    /// ACTIVE gives startTime plus the scaled active duration, truncated: startTime 1000, duration
    /// 3600 and multiplier 1.5 give 6400. OFFERED adds the unscaled offered duration. Any other
    /// state gives -1.
    /// </summary>
    public int CalculatedExpireTime {
        get {
            if (state == SponsorState.ACTIVE)
            {
                return startTime + (int) (expireDurationActive * SponsorManager.Instance.SponsorDurationMultiplier);
            }
            else if(state == SponsorState.OFFERED)
            {
                return startTime + expireDurationOffered;
            }
            return -1;
        }
    }

    private int _calculatedRewardAmount = 0;

    public int CalculatedRewardAmount
    {
        get
        {
            return rewardType == SponsorRewardType.CHIPS ? (int) (rewardAmount * SponsorManager.Instance.SponsorChipsMultiplier) : 
                rewardAmount * SponsorManager.Instance.SponsorTicketsMultiplier;
        }
    }

    public override string ToString()
    {
        return JsonUtility.ToJson(this);
    }
}
