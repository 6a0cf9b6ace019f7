/*
 * Plays the intro for a main-event spot and closes it after a delay or a background click. Show
 * clears isHiding and starts ShowRoutine, which snaps every element off-screen and transparent,
 * waits one second, slides in the texts, and then raises the reward sections. ShowRoutine ends by
 * starting the seven-second DelayedHide timer. The timer and OnBackgroundClick both end in Hide,
 * and the isHiding guard lets only one HideRoutine run. HideRoutine animates everything out,
 * restores the HUD chips button, resumes the poker flow and then calls Reset, which restores the
 * starting pose for the next Show.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartMainPokerPopup : BaseMenu {
	public Text title;
	public Text subTitle;
	public Text accessText;

	[Header("Animation")] public RectTransform goldSection;
	[SerializeField] private RectTransform silverSection;
	[SerializeField] private RectTransform bronzeSection;
	[SerializeField] private CanvasGroup lines;
	public CanvasGroup background;
	public Image blackOverlayTop;
	public Image blackOverlayBottom;

	[Space]
	public UIRewards goldRewards;
	public GameObject goldenTrophy;
	[SerializeField] private UIRewards silverRewards;
	[SerializeField] private GameObject silverTrophy;
	[SerializeField] private UIRewards bronzeRewards;
	[SerializeField] private GameObject bronzeTrophy;
	[SerializeField] private GameObject lineHolder;
	/// <summary>
	/// Set by the first Hide and cleared only by Show, so the timer and a click cannot start two
	/// exit animations.
	/// </summary>
	private bool isHiding;

	public StartMainPokerPopup() {
	}

	public override void Show(params object[] args) {
		base.Show(args);
		isHiding = false;
		StartCoroutine(ShowRoutine());
	}

	private IEnumerator ShowRoutine() {
		HUD.Instance.chipsButton.SetActive(false);

		Spot spot = MatchManager.Instance.CurrentSpot;
		MatchInfo info = spot.matchInfo;

		// A spot that can be finished without gold and was already finished in places 1 to 3 is
		// flagged as completed before the access text is chosen, and that choice reads this flag.
		if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot) &&
		    spot.data.finishedAtPosition >= 1 &&
		    spot.data.finishedAtPosition <= 3) {
			spot.mainSpotAlreadyCompleted = true;
		}

		// Zero-length tweens snap to the start pose. Title and access text sit at x -500, the
		// subtitle at +500, and the sections at y -1000, with the texts and lines transparent.
		title.rectTransform.DOAnchorPosX(-500, 0.0f);
		subTitle.rectTransform.DOAnchorPosX(500, 0.0f);
		accessText.rectTransform.DOAnchorPosX(-500, 0.0f);
		goldSection.DOAnchorPosY(-1000, 0.0f);
		silverSection.DOAnchorPosY(-1000, 0.0f);
		bronzeSection.DOAnchorPosY(-1000, 0.0f);
		title.DOFade(0.0f, 0.0f);
		subTitle.DOFade(0.0f, 0.0f);
		accessText.DOFade(0.0f, 0.0f);
		lines.DOFade(0.0f, 0.0f);
		background.DOFade(1.0f, 0.0f);

		yield return new WaitForSeconds(1.0f);

		title.text = LanguageManager.GetText("WELCOME_TO_X").Replace("{name}", LanguageManager.GetText(info.spotId)).ToUpper();
		title.rectTransform.DOAnchorPosX(0, 0.33f).SetEase(Ease.OutSine);
		title.DOFade(1.0f, 0.33f);

		subTitle.text = info.players + " " + LanguageManager.GetText("PLAYERS").ToUpper() + " - " + LanguageManager.GetText("MAIN_EVENT").ToUpper();
		subTitle.rectTransform.DOAnchorPosX(0, 0.33f).SetEase(Ease.OutSine);
		subTitle.DOFade(1.0f, 0.33f);

		ClusterID nextClusterId = (ClusterID)(info.clusterId + 1);

		// Below cluster 6 the text names the next region: clusterId 2 reads the "REGION_3" text.
		// Otherwise it names the current region under FINISH_FIRST_COMPLETE.
		if (spot.matchInfo.clusterId < 6) {
			string cluster = LanguageManager.GetText("REGION_" + (spot.matchInfo.clusterId + 1));

			// If the spot can be finished without gold, WIN_ACCESS is shown until the spot is
			// flagged completed. Otherwise FINISH_FIRST_ACCESS is shown.
			if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot)) {
				if (!spot.mainSpotAlreadyCompleted) {
					accessText.text = LanguageManager.GetText("WIN_ACCESS").Replace("{cluster}", cluster).ToUpper();
				}
				else {
					accessText.text = LanguageManager.GetText(string.Empty);
				}
			}
			else {
				accessText.text = LanguageManager.GetText("FINISH_FIRST_ACCESS").Replace("{cluster}", cluster).ToUpper();
			}
		}
		else {
			string cluster = LanguageManager.GetText("REGION_" + spot.matchInfo.clusterId);
			accessText.text = LanguageManager.GetText("FINISH_FIRST_COMPLETE").Replace("{cluster}", cluster).ToUpper();
		}

		accessText.rectTransform.DOAnchorPosX(0, 0.33f).SetEase(Ease.OutSine);
		accessText.DOFade(1.0f, 0.33f);

		yield return new WaitForSeconds(0.25f);

		// Gold always shows the place-1 prizes. Its 0.2 s delay, against 0.1 s for silver and none
		// for bronze, makes bronze land first and gold last.
		goldRewards.Show(MatchManager.Instance.GetChipsPrize(spot, 1), MatchManager.Instance.GetTicketPrize(spot, 1), MatchManager.Instance.GetReputationPrize(spot, 1));
		goldSection.DOAnchorPosY(-132, 0.33f).SetDelay(0.2f).SetEase(Ease.OutSine);
		SoundManager.Instance.PlaySound("StartPokerTrophy", 0.30f, -1.0f, 1.0f, false);

		if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot)) {
			lines.DOFade(1.0f, 0.33f).SetDelay(0.33f);
			
			silverTrophy.gameObject.SetActive(true);
			silverRewards.gameObject.SetActive(true);
			silverSection.DOAnchorPosY(-132, 0.33f).SetDelay(0.1f).SetEase(Ease.OutSine);
			silverRewards.Show(MatchManager.Instance.GetChipsPrize(spot, 2), MatchManager.Instance.GetTicketPrize(spot, 2), MatchManager.Instance.GetReputationPrize(spot, 2));
			
			bronzeTrophy.gameObject.SetActive(true);
			bronzeRewards.gameObject.SetActive(true);
			bronzeSection.DOAnchorPosY(-132, 0.33f).SetEase(Ease.OutSine);
			bronzeRewards.Show(MatchManager.Instance.GetChipsPrize(spot, 3), MatchManager.Instance.GetTicketPrize(spot, 3), MatchManager.Instance.GetReputationPrize(spot, 3));
			lineHolder.SetActive(true);
		}
		else {
			// Without that option only gold is shown. The silver and bronze sections stay at y
			// -1000 and their objects are turned off.
			silverTrophy.gameObject.SetActive(false);
			silverRewards.gameObject.SetActive(false);
			
			bronzeTrophy.gameObject.SetActive(false);
			bronzeRewards.gameObject.SetActive(false);
			lineHolder.SetActive(false);
		}

		// The timer is started by name so that StopCoroutine(string) can cancel it. Stopping it
		// first keeps a single pending timer.
		StopCoroutine("DelayedHide");
		StartCoroutine("DelayedHide");
	}

	public void OnBackgroundClick() {
		StopCoroutine("DelayedHide");
		Hide();
	}

	private IEnumerator DelayedHide() {
		yield return new WaitForSeconds(7.0f);
		Hide();
	}

	public override void Hide() {
		if (isHiding) {
			return;
		}
		isHiding = true;
		StartCoroutine(HideRoutine());
	}

	/// <summary>
	/// Entrance tweens still running on these targets, such as a delayed section slide, are killed
	/// so they do not fight the exit tweens.
	/// </summary>
	private IEnumerator HideRoutine() {
		DOTween.Kill(title);
		DOTween.Kill(subTitle);
		DOTween.Kill(accessText);
		DOTween.Kill(goldSection);
		DOTween.Kill(silverSection);
		DOTween.Kill(bronzeSection);
		DOTween.Kill(lines);

		// The exit mirrors the entrance: the title leaves to the right, the subtitle and access
		// text to the left, the sections drop, and the overlays fade out too.
		title.rectTransform.DOAnchorPosX(500, 0.25f).SetEase(Ease.InSine);
		subTitle.rectTransform.DOAnchorPosX(-500, 0.25f).SetEase(Ease.InSine);
		accessText.rectTransform.DOAnchorPosX(-500, 0.25f).SetEase(Ease.InSine);
		goldSection.DOAnchorPosY(-1000, 0.25f).SetEase(Ease.InSine);
		silverSection.DOAnchorPosY(-1000, 0.25f).SetEase(Ease.InSine);
		bronzeSection.DOAnchorPosY(-1000, 0.25f).SetEase(Ease.InSine);
		title.DOFade(0.0f, 0.25f);
		subTitle.DOFade(0.0f, 0.25f);
		accessText.DOFade(0.0f, 0.25f);
		lines.DOFade(0.0f, 0.1f);
		background.DOFade(0.0f, 0.25f);
		blackOverlayTop.DOFade(0.0f, 0.25f);
		blackOverlayBottom.DOFade(0.0f, 0.25f);

		// 0.30 s outlasts the 0.25 s exit tweens, so the HUD is restored and the flow resumed only
		// after everything is off-screen.
		yield return new WaitForSeconds(0.30f);

		HUD.Instance.chipsButton.SetActive(true);

		PokerEventHandler.Continue();

		base.Hide();
		Reset();
	}

	/// <summary>
	/// Restores the ShowRoutine start pose. It also makes both black overlays opaque again, since
	/// ShowRoutine never sets them.
	/// </summary>
	private void Reset() {
		title.rectTransform.DOAnchorPosX(-500, 0.0f);
		subTitle.rectTransform.DOAnchorPosX(500, 0.0f);
		accessText.rectTransform.DOAnchorPosX(-500, 0.0f);
		goldSection.DOAnchorPosY(-1000, 0.0f);
		silverSection.DOAnchorPosY(-1000, 0.0f);
		bronzeSection.DOAnchorPosY(-1000, 0.0f);
		title.DOFade(0.0f, 0.0f);
		subTitle.DOFade(0.0f, 0.0f);
		accessText.DOFade(0.0f, 0.0f);
		lines.DOFade(0.0f, 0.0f);
		background.DOFade(1.0f, 0.0f);
		blackOverlayTop.DOFade(1.0f, 0.0f);
		blackOverlayBottom.DOFade(1.0f, 0.0f);
	}
}
