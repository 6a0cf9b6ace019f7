/*
 * Drives one tile in the daily challenge row. It turns on one of four state panels for its
 * ChallengeState, resizes its LayoutElement, shows a chip or ticket reward and, while enabled
 * outside the start screen, refreshes a cooldown countdown on each TimeManager tick. A caller sets
 * challengeState and isLast and then calls UpdateChallengeSize and UpdateRewardInfo. A click on
 * any tile goes out through one static action.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class DailyChallenge : MonoBehaviour {
	/// <summary>
	/// Static and shared by every tile. DailyChallengeManager subscribes StartDailyChallenge, so
	/// any tile's click starts whatever challenge is current.
	/// </summary>
	public static Action OnClickedChallenge;

	[Header("Challenge Info")]
	public ChallengeState challengeState;
	public bool isLast;

	[Space]
	[Header("States")]
	public GameObject[] statePanels;
	public Text cooldownStateText;

	[Space]
	public UIChipReward[] chipRewards;
	public UITicketReward[] ticketRewards;

	private LayoutElement layoutElement;
	private DailyChallengeData data;

	private void Awake() {
		layoutElement = GetComponent<LayoutElement>();
		// SetTimer later reads cooldownEndTime from the object cached here.
		data = DailyChallengeManager.Instance.GetDailyChallengeData();
		SetAllStatesInactive();
	}

	private void OnEnable() {
		// No subscription on the start screen. OnDisable still unsubscribes, and removing a
		// delegate that was never added does nothing.
		if (SceneManager.GetActiveScene().name == "StartScreen") {
			return;
		}

		TimeManager.OnTimeValueUpdated += SetTimer;
		SetTimer();
	}

	private void OnDisable() {
		TimeManager.OnTimeValueUpdated -= SetTimer;
	}

	public void OnClick() {
		if (OnClickedChallenge != null) {
			OnClickedChallenge();
		}
	}

	public void UpdateChallengeSize() {
		// Each case first resets to the normal size with every panel hidden. Playable and Cooldown
		// then enlarge the tile: a last tile goes from 190x170 to 260x230.
		switch (challengeState) {
			case ChallengeState.Locked:
				SetAllStatesInactive();
				statePanels[0].SetActive(true);
				break;

			case ChallengeState.Playable:
				SetAllStatesInactive();
				if (isLast) {
					SetSize(260, 230);
				} else {
					SetSize(300, 230);
				}

				statePanels[1].SetActive(true);
				break;

			case ChallengeState.Cooldown:
				SetAllStatesInactive();
				if (isLast) {
					SetSize(260, 230);
				} else {
					SetSize(300, 230);
				}

				statePanels[2].SetActive(true);
				break;

			case ChallengeState.Completed:
				SetAllStatesInactive();
				statePanels[3].SetActive(true);
				break;
		}
	}

	private void SetSize(int minWidth, int minHeight) {
		if (layoutElement != null) {
			layoutElement.minWidth = minWidth;
			layoutElement.minHeight = minHeight;
		}
	}

	private void SetStateNormalSize() {
		if (isLast) {
			SetSize(190, 170);
		} else {
			SetSize(230, 170);
		}
	}


	private void SetAllStatesInactive() {
		SetStateNormalSize();

		for (int i = 0; i < statePanels.Length; i++) {
			statePanels[i].SetActive(false);
		}
	}

	public void UpdateRewardInfo(DailyChallengeInfo info) {
		// The last tile shows tickets. Other tiles show chips, with the WIN label only in the
		// Playable or Cooldown state.
		if (isLast) {
			for (int i = 0; i < ticketRewards.Length; i++) {
				ticketRewards[i].Show(info.ticketRewardAmount);
			}
		} else {
			for (int i = 0; i < chipRewards.Length; i++) {
				if (challengeState == ChallengeState.Playable || challengeState == ChallengeState.Cooldown) {
					chipRewards[i].Show(info.chipsRewardAmount, LanguageManager.GetText("WIN"));
				} else {
					chipRewards[i].Show(info.chipsRewardAmount, string.Empty);
				}
			}
		}
	}

	private void SetTimer() {
		// Writes only while active and not past the end. With an end of 5000 and a time of 4940,
		// 60 seconds are formatted. After expiry the text keeps its last value.
		if (gameObject.activeInHierarchy && TimeManager.Instance.RealTime <= data.cooldownEndTime) {
			int cooldownRemainingSeconds = data.cooldownEndTime - TimeManager.Instance.RealTime;
			cooldownStateText.text = UITools.FormatTimeSeconds(cooldownRemainingSeconds);
		}
	}
}
