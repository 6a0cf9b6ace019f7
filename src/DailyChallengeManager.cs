/*
 * Runs a ladder of seven daily challenge matches per cluster, each unlocked by a cooldown and open
 * until an end time, counted in TimeManager.RealTime seconds. Init loads or creates the save
 * record, subscribes to tournament results and tile clicks, and starts a one-second HeartBeat. A
 * click builds a MatchInfo from the current cluster and index and requests the tournament. A win
 * moves up one rung, or restarts the ladder after the last rung; a loss keeps the rung with a
 * short cooldown. Each change is saved and raises OnChallengeChanged.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyChallengeManager : Singleton<DailyChallengeManager> {
	private const string SAVE_KEY = "DailyChallengeData";
	private const int CHALLENGE_WON_COOLDOWN_DURATION = 14400; // 4h in seconds
	private const int CHALLENGE_LOST_COOLDOWN_DURATION = 600; // 10min in seconds
	private const int AVAILABLE_DURATION = 86400; // 24h in seconds
	private const int AVAILABLE_DURATION_FIRST_CHALLENGE = 172800; // 48h in seconds
	private const int ALMOST_EXPIRE_TIME = 7200; // 2h in seconds

	/// <summary>
	/// The same object is handed to tiles by GetDailyChallengeData. Load and CreateNewData replace
	/// it.
	/// </summary>
	private DailyChallengeData data;

	public static Action<DailyChallengeNotificationType, DailyChallengeData> OnChallengeChanged;
	public static Action OnChallengeStarted;

	/// <summary>
	/// One row per cluster (ClusterID minus 1) and one column per challengeIndex from 0 to 6. The
	/// last column pays one ticket and no chips.
	/// </summary>
	DailyChallengeInfo[][] _dailyChallenges = new DailyChallengeInfo[][] {
		// DailyChallengeInfo( buyinChips, chipsRewardAmount, ticketRewardAmount )
		new DailyChallengeInfo[]{
			new DailyChallengeInfo( 500, 1000, 0 ),
			new DailyChallengeInfo( 600, 1200, 0 ),
			new DailyChallengeInfo( 750, 1500, 0 ),
			new DailyChallengeInfo( 900, 1800, 0 ),
			new DailyChallengeInfo( 1100, 2200, 0 ),
			new DailyChallengeInfo( 1400, 2800, 0 ),
			new DailyChallengeInfo( 1400, 0, 1 )
		},
		new DailyChallengeInfo[]{
			new DailyChallengeInfo( 2500, 5000, 0 ),
			new DailyChallengeInfo( 3000, 6000, 0 ),
			new DailyChallengeInfo( 3750, 7500, 0 ),
			new DailyChallengeInfo( 5000, 9000, 0 ),
			new DailyChallengeInfo( 6250, 11000, 0 ),
			new DailyChallengeInfo( 7500, 14000, 0 ),
			new DailyChallengeInfo( 7500, 0, 1 )
		},
		new DailyChallengeInfo[]{
			new DailyChallengeInfo( 8000, 16000, 0 ),
			new DailyChallengeInfo( 9600, 19200, 0 ),
			new DailyChallengeInfo( 12000, 24000, 0 ),
			new DailyChallengeInfo( 15000, 30000, 0 ),
			new DailyChallengeInfo( 18000, 36000, 0 ),
			new DailyChallengeInfo( 23000, 46000, 0 ),
			new DailyChallengeInfo( 23000, 0, 1 )
		},
		new DailyChallengeInfo[]{
			new DailyChallengeInfo( 20000, 40000, 0 ),
			new DailyChallengeInfo( 24000, 48000, 0 ),
			new DailyChallengeInfo( 30000, 60000, 0 ),
			new DailyChallengeInfo( 35000, 70000, 0 ),
			new DailyChallengeInfo( 45000, 90000, 0 ),
			new DailyChallengeInfo( 55000, 110000, 0 ),
			new DailyChallengeInfo( 60000, 0, 1 )
		},
		new DailyChallengeInfo[]{
			new DailyChallengeInfo( 40000, 80000, 0 ),
			new DailyChallengeInfo( 48000, 96000, 0 ),
			new DailyChallengeInfo( 60000, 120000, 0 ),
			new DailyChallengeInfo( 75000, 150000, 0 ),
			new DailyChallengeInfo( 90000, 180000, 0 ),
			new DailyChallengeInfo( 120000, 240000, 0 ),
			new DailyChallengeInfo( 120000, 0, 1 )
		},
		new DailyChallengeInfo[]{
			new DailyChallengeInfo( 60000, 120000, 0 ),
			new DailyChallengeInfo( 72000, 144000, 0 ),
			new DailyChallengeInfo( 90000, 180000, 0 ),
			new DailyChallengeInfo( 110000, 220000, 0 ),
			new DailyChallengeInfo( 130000, 260000, 0 ),
			new DailyChallengeInfo( 160000, 320000, 0 ),
			new DailyChallengeInfo( 160000, 0, 1 )
		}
	};
	/// <summary>
	/// The time seen at the previous HeartBeat. It lets COOLDOWN_COMPLETED fire once, on the tick
	/// that crosses the cooldown end.
	/// </summary>
	int _lastRealTime;

	public void Init() {
		Load();
		GameEvents.OnTournamentCompleted += OnTournamentCompleted;
		GameEvents.OnTournamentLost += OnTournamentLost;
		DailyChallenge.OnClickedChallenge += StartDailyChallenge;

		// Called by name, so renaming HeartBeat silently stops the ticks.
		InvokeRepeating("HeartBeat", 1, 1);
	}

	public override void OnDestroy() {
		GameEvents.OnTournamentCompleted -= OnTournamentCompleted;
		GameEvents.OnTournamentLost -= OnTournamentLost;
		DailyChallenge.OnClickedChallenge -= StartDailyChallenge;
		base.OnDestroy();
	}

	private void HeartBeat() {
		int realTime = TimeManager.Instance.RealTime;

		if (data == null) {
			return;
		}

		// Example: with a cooldown end of 1000, a tick at 1000 after one at 999 fires once. On the
		// next tick _lastRealTime is no longer below 1000, so the expiry branch runs instead.
		if (_lastRealTime < data.cooldownEndTime) {

			if (realTime >= data.cooldownEndTime) {
				if (OnChallengeChanged != null) {
					OnChallengeChanged(DailyChallengeNotificationType.COOLDOWN_COMPLETED, data);
				}
			}
		} else {
			// Expiry is acted on only in the world scene. Elsewhere it is checked again every
			// second until the world scene is active.
			if (realTime >= data.dailyChallengeEndTime) {
				if (SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE) {
					if (OnChallengeChanged != null) {
						OnChallengeChanged(DailyChallengeNotificationType.AVAILABILITY_EXPIRED, data);
					}
					
					ResetAll(true);
				}
			}
		}

		_lastRealTime = realTime;
	}

	private void OnTournamentCompleted(MatchInfo matchInfo, int amountMatchesCompleted) {
		//game was finished but daily challenge is different
		if (MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) {
			// Pays the match's chip reward before moving the ladder on.
			GameEvents.FreeChipsEarned(matchInfo.chipsReward);
			EndDailyChallenge(true);
		}
	}

	private void OnTournamentLost(MatchInfo matchInfo, int placeNumber) {

		//game was finished but daily challenge is different
		if (MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) {
			EndDailyChallenge(false);
		}
	}

	private void EndDailyChallenge(bool won) {
		// GetDailyMatch stores the 0-based row in clusterId, so it indexes the table directly.
		int spotCluster = MatchManager.Instance.CurrentMatchInfo.clusterId;
		if (won) {
			// Rows have 7 entries, so wins at index 0 to 5 advance and a win at 6 restarts the
			// ladder. Winning from index 2 or higher turns notifications off until ResetAll turns
			// them back on.
			if (data.challengeIndex < _dailyChallenges[spotCluster].Length - 1) {
				//no aviso para los ultimos
				if (data.challengeIndex >= 2) {
					data.showNotifications = false;
				}
				NextChallenge();
			} else {
				ResetAll(); // challenge completed!!!
			}

		} else {
			ResetChallenge();
		}
	}

	public void StartDailyChallenge() {
		int realTime = TimeManager.Instance.RealTime;
		// A click before the cooldown ends only logs an error.
		if (realTime < data.cooldownEndTime) {
			Debug.LogError("ERROR: CHALLENGE COULD NOT BE STARTED BECAUSE COOLDOWN WAS STILL ACTIVE, current time= " + realTime + " cooldownEndTime= " + data.cooldownEndTime);
		} else {
			MatchInfo matchInfo = GetDailyMatch();
			MapEvents.OnRequestTournament(matchInfo);
			if (OnChallengeStarted != null) {
				OnChallengeStarted();
			}
		}
	}

	private void NextChallenge() {
		data.challengeIndex++;
		// After a win the next rung unlocks in 4h and stays open for 24h after that.
		data.cooldownEndTime = TimeManager.Instance.RealTime + CHALLENGE_WON_COOLDOWN_DURATION;
		data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION;
		Save();

		if (OnChallengeChanged != null) {
			OnChallengeChanged(DailyChallengeNotificationType.COOLDOWN_STARTED, data);
		}
	}

	private void ResetChallenge() {
		// After a loss the same rung unlocks in 10min. It stays open 48h at the first rung and 24h
		// otherwise.
		data.cooldownEndTime = TimeManager.Instance.RealTime + CHALLENGE_LOST_COOLDOWN_DURATION;

		if (data.challengeIndex == 0) {
			data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION_FIRST_CHALLENGE;
		} else {
			data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION;
		}

		Save();

		if (OnChallengeChanged != null) {
			OnChallengeChanged(DailyChallengeNotificationType.COOLDOWN_STARTED, data);
		}
	}

	private void ResetAll(bool challegeExpired = false) {
		data.challengeIndex = 0;
		data.showNotifications = true;

		if (challegeExpired && data != null) {
			// When the ladder has expired, the cooldown counts from the old end time, not from
			// now. An end of 100000 gives a cooldown end of 114400 and a new end of 287200.
			data.cooldownEndTime = data.dailyChallengeEndTime + CHALLENGE_WON_COOLDOWN_DURATION;
		} else {
			data.cooldownEndTime = TimeManager.Instance.RealTime + CHALLENGE_WON_COOLDOWN_DURATION;
		}

		data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION_FIRST_CHALLENGE;
		Save();

		if (OnChallengeChanged != null) {
			OnChallengeChanged(DailyChallengeNotificationType.COOLDOWN_STARTED, data);
		}
	}

	public DailyChallengeData GetDailyChallengeData() {
		return data;
	}

	public DailyChallengeInfo[] GetChallenges() {
		// Returns null when no WorldManager exists. ClusterID is 1-based and is mapped to the
		// 0-based row.
		if (WorldManager.Instance == null) {
			return null;
		}

		ClusterID cluster = WorldManager.Instance.GetActiveCluster();
		int clusterPos = (int)cluster - 1;
		return _dailyChallenges[clusterPos];
	}

	public void DailyChallengeButtonIsAvailable() {
		if (GameManager.Instance == null) {
			return;
		}

		int realTime = TimeManager.Instance.RealTime;
		// Runs only inside the open window. AVAILABLE fires only when coming from StartScreen with
		// more than 2h left. ALMOST_EXPIRED fires in the last 2h from any scene: with an end of
		// 100000, that is from 92800 on.
		if (realTime >= data.cooldownEndTime && realTime < data.dailyChallengeEndTime) {
			if (SceneLoader.Instance.PreviousSceneName == "StartScreen" && realTime < data.dailyChallengeEndTime - ALMOST_EXPIRE_TIME) {
				// ubicated on world screen and is the first time this is called and the expiring time is not almost around
				if (OnChallengeChanged != null) {
					OnChallengeChanged(DailyChallengeNotificationType.AVAILABLE, data);
				}
			} else if (realTime >= data.dailyChallengeEndTime - ALMOST_EXPIRE_TIME) {
				if (OnChallengeChanged != null) {
					OnChallengeChanged(DailyChallengeNotificationType.AVAILABILITY_ALMOST_EXPIRED, data);
				}
			}
		}
	}

	private MatchInfo GetDailyMatch() {
		ClusterID cluster = WorldManager.Instance.GetActiveCluster();
		int clusterPos = (int)cluster - 1;

		DailyChallengeInfo info = _dailyChallenges[clusterPos][data.challengeIndex];
		// The match id joins row and index, for example DAILYCHALLENGE_0_3.
		MatchInfo matchInfo = new MatchInfo("DAILYCHALLENGE_" + clusterPos + "_" + data.challengeIndex, PokerType.TEXAS_HOLDEM, 0, info.buyinChips, 0, 2, 0, false, TableSize.FIVE, info.ticketRewardAmount, 0, info.chipsRewardAmount);
		matchInfo.clusterId = clusterPos;
		return matchInfo;
	}

	private void Save() {
		string dailyChallengeSaveData = JsonUtility.ToJson(data);
		SaveAndLoadProxy.Instance.Save(SAVE_KEY, dailyChallengeSaveData);
	}

	private void Load() {
		string loadedJson = SaveAndLoadProxy.Instance.Load(SAVE_KEY);
		// An empty string or a failed parse both fall back to fresh data.
		if (string.IsNullOrEmpty(loadedJson)) {
			CreateNewData();
		} else {
			data = JsonUtility.FromJson<DailyChallengeData>(loadedJson);
			if (data == null) {
				CreateNewData();
			}
		}
	}

	private void CreateNewData() {
		data = new DailyChallengeData();
		data.challengeIndex = 0;
		// A new player's first challenge unlocks 120 seconds after creation and stays open 48h.
		data.cooldownEndTime = 120 + TimeManager.Instance.RealTime;
		data.dailyChallengeEndTime = data.cooldownEndTime + AVAILABLE_DURATION_FIRST_CHALLENGE;
		Save();
	}
}
