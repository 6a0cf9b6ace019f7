/*
 * Holds the saved progress of the daily challenge ladder, and the buy-in and rewards of one
 * challenge.
 */
using UnityEngine;

public class DailyChallengeData {
	public int challengeIndex;
	public int cooldownEndTime;
	public int dailyChallengeEndTime;
	public int challengesTotal = 7;
	public bool showNotifications = true;

	public bool IsPlayable {
		get {
			// A strict test: at exactly cooldownEndTime the challenge is not yet playable.
			return TimeManager.Instance.RealTime > cooldownEndTime;
		}
	}

}

public class DailyChallengeInfo {
	public int buyinChips;
	public int chipsRewardAmount;
	public int ticketRewardAmount;

	public DailyChallengeInfo(int buyinChips, int chipsRewardAmount, int ticketRewardAmount) {
		this.buyinChips = buyinChips;
		this.chipsRewardAmount = chipsRewardAmount;
		this.ticketRewardAmount = ticketRewardAmount;
	}
}
