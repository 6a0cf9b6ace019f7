/*
 * Plays the intro for a regular spot, close in flow to the main-event popup. ShowRoutine snaps
 * elements off-screen, waits one second, slides in the title and a subtitle naming the poker type,
 * then raises the gold rewards and, only for a MainSpot, silver and bronze. Each trophy sound is a
 * serialized AudioSource. A seven-second DelayedHide or a background click calls Hide, which runs
 * HideRoutine and ends with Reset. Here the poker flow resumes in OnDisable rather than inside
 * HideRoutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartPokerPopup : BaseMenu {
	public Text title;
	public Text subTitle;

	[Header("Animation")] public RectTransform goldSection;
	public RectTransform silverSection;
	public RectTransform bronzeSection;
	public CanvasGroup lines;
	public CanvasGroup background;
	public Image blackOverlayTop;
	public Image blackOverlayBottom;

	[Space]
	public UIRewards goldRewards;
	public UIRewards silverRewards;
	public UIRewards bronzeRewards;

	public GameObject goldenTrophy;
	public GameObject silverTrophy;
	public GameObject bronzeTrophy;

	public AudioSource audioTrophyBronze;
	public AudioSource audioTrophySilver;
	public AudioSource audioTrophyGold;

	public GameObject lineHolder;

	public StartPokerPopup() {
	}

	public override void Show(params object[] args) {
		base.Show(args);
		StartCoroutine(ShowRoutine());
	}

	private IEnumerator ShowRoutine() {
		HUD.Instance.chipsButton.SetActive(false);

		Spot spot = MatchManager.Instance.CurrentSpot;
		MatchInfo info = spot.matchInfo;

		// Zero-length tweens snap to the start pose. The title sits at x -500, the subtitle at
		// +500, and the sections at y -1000, with everything transparent except the background.
		title.rectTransform.DOAnchorPosX(-500, 0.0f);
		subTitle.rectTransform.DOAnchorPosX(500, 0.0f);
		goldSection.DOAnchorPosY(-1000, 0.0f);
		silverSection.DOAnchorPosY(-1000, 0.0f);
		bronzeSection.DOAnchorPosY(-1000, 0.0f);
		title.DOFade(0.0f, 0.0f);
		subTitle.DOFade(0.0f, 0.0f);
		lines.DOFade(0.0f, 0.0f);
		background.DOFade(1.0f, 0.0f);

		yield return new WaitForSeconds(1.0f);

		title.text = LanguageManager.GetText("WELCOME_TO_X").Replace("{name}", LanguageManager.GetText(info.spotId)).ToUpper();
		title.rectTransform.DOAnchorPosX(0, 0.33f).SetEase(Ease.OutSine);
		title.DOFade(1.0f, 0.33f);

		// The localized poker type fills the subtitle, for example "6 PLAYERS - " followed by that
		// type's text.
		subTitle.text = info.players + " " + LanguageManager.GetText("PLAYERS").ToUpper() + " - " + LanguageManager.GetText(info.pokerType).ToUpper();
		subTitle.rectTransform.DOAnchorPosX(0, 0.33f).SetEase(Ease.OutSine);
		subTitle.DOFade(1.0f, 0.33f);

		yield return new WaitForSeconds(0.25f);

		// Sections rise to y -84. Gold waits 0.2 s, silver 0.1 s and bronze none, so bronze
		// arrives first.
		goldRewards.Show(MatchManager.Instance.GetChipsPrize(spot, 1), MatchManager.Instance.GetTicketPrize(spot, 1), MatchManager.Instance.GetReputationPrize(spot, 1));
		goldSection.DOAnchorPosY(-84, 0.33f).SetDelay(0.2f).SetEase(Ease.OutSine);
		// Trophy sounds get volumes 0.30 gold, 0.20 silver and 0.10 bronze.
		SoundManager.Instance.PlaySound(audioTrophyGold, 0.30f, -1.0f, 1.0f, false);

		// Only MainSpot shows three places. Any other spot type turns off silver, bronze and the
		// line holder.
		if (spot.spotType == SpotType.MainSpot) {
			lines.DOFade(1.0f, 0.33f).SetDelay(0.33f);
			
			silverTrophy.gameObject.SetActive(true);
			silverRewards.gameObject.SetActive(true);
			silverSection.DOAnchorPosY(-84, 0.33f).SetDelay(0.1f).SetEase(Ease.OutSine);
			SoundManager.Instance.PlaySound(audioTrophySilver, 0.20f, -1.0f, 1.0f, false);
			silverRewards.Show(MatchManager.Instance.GetChipsPrize(spot, 2), MatchManager.Instance.GetTicketPrize(spot, 2), MatchManager.Instance.GetReputationPrize(spot, 2));
			
			bronzeTrophy.gameObject.SetActive(true);
			bronzeSection.DOAnchorPosY(-84, 0.33f).SetEase(Ease.OutSine);
			SoundManager.Instance.PlaySound(audioTrophyBronze, 0.10f, -1.0f, 1.0f, false);
			bronzeRewards.gameObject.SetActive(true);
			bronzeRewards.Show(MatchManager.Instance.GetChipsPrize(spot, 3), MatchManager.Instance.GetTicketPrize(spot, 3), MatchManager.Instance.GetReputationPrize(spot, 3));
			lineHolder.SetActive(true);
		}
		else {
			silverTrophy.gameObject.SetActive(false);
			silverRewards.gameObject.SetActive(false);
			
			bronzeTrophy.gameObject.SetActive(false);
			bronzeRewards.gameObject.SetActive(false);
			lineHolder.SetActive(false);
		}

		// The timer is started by name so that StopCoroutine(string) can cancel it. Stopping it
		// first leaves one timer pending.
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

	/// <summary>
	/// Every call starts a new HideRoutine.
	/// </summary>
	public override void Hide() {
		StartCoroutine(HideRoutine());
	}
	
	/// <summary>
	/// The poker flow resumes whenever this object is disabled, not at a fixed step of the exit
	/// animation.
	/// </summary>
	private void OnDisable() {
		PokerEventHandler.Continue();
	}

	/// <summary>
	/// Entrance tweens still running on these targets, such as a delayed section slide, are killed
	/// so they do not fight the exit tweens.
	/// </summary>
	private IEnumerator HideRoutine() {
		DOTween.Kill(title);
		DOTween.Kill(subTitle);
		DOTween.Kill(goldSection);
		DOTween.Kill(silverSection);
		DOTween.Kill(bronzeSection);
		DOTween.Kill(lines);

		title.rectTransform.DOAnchorPosX(500, 0.25f).SetEase(Ease.InSine);
		subTitle.rectTransform.DOAnchorPosX(-500, 0.25f).SetEase(Ease.InSine);
		goldSection.DOAnchorPosY(-1000, 0.25f).SetEase(Ease.InSine);
		silverSection.DOAnchorPosY(-1000, 0.25f).SetEase(Ease.InSine);
		bronzeSection.DOAnchorPosY(-1000, 0.25f).SetEase(Ease.InSine);
		title.DOFade(0.0f, 0.25f);
		subTitle.DOFade(0.0f, 0.25f);
		lines.DOFade(0.0f, 0.1f);
		background.DOFade(0.0f, 0.25f);
		blackOverlayTop.DOFade(0.0f, 0.25f);
		blackOverlayBottom.DOFade(0.0f, 0.25f);

		// 0.30 s outlasts the 0.25 s exit tweens, so the chips button returns only after
		// everything has left the screen.
		yield return new WaitForSeconds(0.30f);

		HUD.Instance.chipsButton.SetActive(true);
		
		base.Hide();
		Reset();
	}

	/// <summary>
	/// Restores the start pose, including opaque black overlays, which ShowRoutine does not set
	/// itself.
	/// </summary>
	private void Reset() {
		subTitle.rectTransform.DOAnchorPosX(500, 0.0f);
		goldSection.DOAnchorPosY(-1000, 0.0f);
		silverSection.DOAnchorPosY(-1000, 0.0f);
		bronzeSection.DOAnchorPosY(-1000, 0.0f);
		title.DOFade(0.0f, 0.0f);
		subTitle.DOFade(0.0f, 0.0f);
		lines.DOFade(0.0f, 0.0f);
		background.DOFade(1.0f, 0.0f);
		blackOverlayTop.DOFade(1.0f, 0.0f);
		blackOverlayBottom.DOFade(1.0f, 0.0f);
	}
}
