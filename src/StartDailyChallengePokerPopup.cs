/*
 * Shows a pre-match popup for a daily poker challenge with both avatars, match progress and the
 * reward for winning. Show starts a routine that fills the view, schedules an automatic hide after
 * 8 seconds and, after 4 seconds, lets a background click close it. Hide plays the animator's
 * closing state, restores HUD buttons and resumes poker events.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StartDailyChallengePokerPopup : BaseMenu
{
	public Text title;
	public Text subTitle;
	public Text description;

	[Space]
	public Image avatarYou;
	public Image avatarOpponent;

	public UIChipReward uiChipsReward;
	public UITicketReward uiTicketReward;

	Animator _animator;

	bool _hasPlayedIntroAnimation;

	// *************************************** //
	// MonoBehaviour Functions	               //
	// *************************************** //

	void Start()
	{
		_animator = GetComponent<Animator>();
	}

	// *************************************** //
	// Public Functions			               //
	// *************************************** //

	public override void Show(params object[] args)
	{
		base.Show(args);		
		StartCoroutine(ShowRoutine());
	}

	private IEnumerator ShowRoutine()
	{
		HUD.Instance.chipsButton.SetActive(false);
		HUD.Instance.chipsLabel.gameObject.SetActive(false);

		Spot spot = MatchManager.Instance.CurrentSpot;
		MatchInfo matchInfo = spot.matchInfo;

		avatarYou.sprite = PlayerManager.Instance.UserAvatar;
		var players = PokerController.Instance.GetPlayers();
		// The opponent is taken as the last entry of the player list.
		avatarOpponent.sprite = PlayerManager.Instance.GetAvatar(players[players.Count - 1].PlayerId);

		DailyChallengeData dailyChallengeData = DailyChallengeManager.Instance.GetDailyChallengeData();

		// On first round, list will be empty, and currentData.challengeIndex == -1, so we add 1
		int currentChallengeIndex = dailyChallengeData.challengeIndex + 1;
		int totalChallengeIndex = dailyChallengeData.challengesTotal;

		subTitle.text = $"{LanguageManager.GetText("MATCH")} {currentChallengeIndex} / {totalChallengeIndex}";

		// Only the last match shows a ticket; e.g. challengeIndex 2 with challengesTotal 3 gives 3
		// / 3, so ticket.
		if (currentChallengeIndex == totalChallengeIndex)
		{
			// Ticket
			description.text = LanguageManager.GetText("WIN_MATCH_RECEIVE_TICKET");
			uiTicketReward.gameObject.SetActive(true);
			uiChipsReward.gameObject.SetActive(false);
			uiTicketReward.Show(matchInfo.ticketReward);

		}
		else
		{
			// Chips
			description.text = LanguageManager.GetText("WIN_MATCH_UNLOCK_CHALLENGE");
			uiTicketReward.gameObject.SetActive(false);
			uiChipsReward.gameObject.SetActive(true);
			uiChipsReward.Show(matchInfo.chipsReward, string.Empty);
		}


		// Started by name so OnBackgroundClick can cancel it with StopCoroutine("DelayedHide").
		StartCoroutine("DelayedHide");

		yield return new WaitForSeconds(4);

		_hasPlayedIntroAnimation = true;
	}

	public void OnBackgroundClick()
	{
		// A click within the first 4 seconds cancels the auto-hide without closing, so the popup
		// then stays until another click.
		StopCoroutine("DelayedHide");

		if (_hasPlayedIntroAnimation)
		{
			Hide();
		}
	}

	IEnumerator DelayedHide()
	{
		yield return new WaitForSeconds(8);
		Hide();
	}

	public override void Hide()
	{
		_animator.SetBool("buttonPressed", true);
		// Reset so the next Show must again wait 4 seconds before a click closes it.
		_hasPlayedIntroAnimation = false;
		HUD.Instance.chipsButton.SetActive(true);
		HUD.Instance.menuButton.SetActive(true);
		PokerEventHandler.Continue();
		base.Hide();
	}

	public void HidePanel()
	{
		gameObject.SetActive(false);
	}
}
