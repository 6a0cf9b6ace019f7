/*
 * Shows the lost-match screen for a notorious challenge. Show resets every element to invisible,
 * takes a notification lock under the object's name, reads the placement, spot and won flag from
 * args, and starts ShowMatchLost. That coroutine fills the texts from the notorious player of the
 * current spot and brings the elements in on staggered tweens, with the continue button last.
 * OkClicked runs HideLostRoutine, which shrinks the elements, restores the HUD buttons, frees the
 * lock, then opens the notorious menu or exits the match before hiding.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndNotoriousPokerLostPopup : BaseMenu
{
	public LanguageText title;
	public LanguageText subtitle;
	public Color winTextColor;
	public Color loseTextColor;
	public MessageObjectUI messageObj;
	public Button continueButton;
	public CanvasGroup background;
	public Image darkTop;
	public Image darkBottom;

	private bool _matchWon;

	private long currentAmount;
	private long targetAmount;
	private float timer;
	private float duration;
	private long chipsWonLast;
	private int ticketsWonLast;
	private long reputationWonLast;
	private bool show;
	private bool won;

	/// <summary>
	/// Args are read by fixed index: 3 must be a boxed int, 4 a Spot and 5 a bool. Any other type
	/// makes the cast throw, and indexes 0 to 2 are not read here.
	/// </summary>
	public override void Show(params object[] args)
	{

		HUD.Instance.HideCloseButton();
		HUD.Instance.chipsButton.SetActive(true);
		// Runs before base.Show so every element starts at zero scale or alpha and only appears
		// through the tweens in ShowMatchLost.
		HideAll();

		NotificationManager.Instance.AddLock(name);

		int placement = (int)args[3];
		Spot spot = (Spot)args[4];
		_matchWon = (bool)args[5];

		base.Show(args);
		SoundManager.Instance.PlayMusic("PokerEndLost");

		StartCoroutine(ShowMatchLost(spot, placement));
	}

	void HideAll()
	{
		// White with zero alpha, so the later DOFade to 1 changes only the alpha and ends on plain
		// white.
		Color transparent = new Color(1, 1, 1, 0);

		continueButton.transform.localScale = Vector3.zero;

		background.alpha = 0;

		darkTop.color = transparent;
		darkBottom.color = transparent;


		title.transform.localScale = Vector3.zero;
		subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;

		messageObj.GetComponent<CanvasGroup>().alpha = 0;
	}

	void Update()
	{
		if(show)
		{
		}
	}

	/// <summary>
	/// Timeline after the end-of-frame wait: the background and dark bars fade over 0.15s, the
	/// title scales from 0.15s to 0.4s, and the subtitle from 0.2s to 0.45s. The message fade
	/// starts at 0.3s and the button at 0.6s.
	/// </summary>
	IEnumerator ShowMatchLost(Spot spot, int placement)
	{
		continueButton.interactable = true;

		HUD.Instance.EnableShopButtons(false);
		HUD.Instance.EnableProfileButton(false);

		NotoriousPlayer notorious = NotoriousList.Instance.GetPlayer(MatchManager.Instance.CurrentMatchInfo.spotId);

		Text titleText = title.GetComponent<Text>();
		
		title.ShowText("TOO_BAD_YOU_LOST");
		subtitle.ShowText("TRY_AGAIN");
		titleText.color = loseTextColor;

		messageObj.SetPlayer(notorious.notoriousListPosition);
		messageObj.SetMessageText(NotoriousList.Instance.GetMessageKey(NotoriousList.NotoriousMessageType.CHALLENGE_USERLOST, notorious), notorious.notoriousListPosition);

		yield return new WaitForEndOfFrame();

		background.DOFade(1, 0.15f);

		darkTop.DOFade(1, 0.15f);
		darkBottom.DOFade(1, 0.15f);

		titleText.rectTransform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
		subtitle.GetComponent<RectTransform>().DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);

		yield return new WaitForSeconds(0.3f);

		messageObj.GetComponent<CanvasGroup>().DOFade(1, 0.4f).SetEase(Ease.OutBack);

		yield return new WaitForSeconds(0.3f);

		continueButton.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// Maps 1, 2 and 3 to the ST, ND and RD keys. Every other value, including 0, negatives, 11 and
	/// 22, gets TH.
	/// </summary>
	string GetSuffixOf(int i)
	{
		string suffixString = string.Empty;

		if(i == 1)
			suffixString = LanguageManager.GetText("ST");
		else if(i == 2)
			suffixString = LanguageManager.GetText("ND");
		else if(i == 3)
			suffixString = LanguageManager.GetText("RD");
		else
			suffixString = LanguageManager.GetText("TH");

		return suffixString;
	}

	public void OkClicked()
	{
		// Disabled first so a second click cannot start another hide routine.
		continueButton.interactable = false;
		SoundManager.Instance.PlaySound("ButtonClick");

		StartCoroutine(HideLostRoutine());
	}

	IEnumerator HideLostRoutine()
	{
		title.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		subtitle.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		continueButton.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		messageObj.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetEase(Ease.InBack);

		yield return new WaitForSeconds(0.5f);

		HUD.Instance.EnableShopButtons(true);
		HUD.Instance.EnableProfileButton(true);
		
		NotificationManager.Instance.RemoveLock(name);

		// Reads the spot from MatchManager at click time, not the spot passed to Show.
		if(MatchManager.Instance.CurrentSpot.spotType == SpotType.NotoriousSpot && _matchWon)
		{
			MenuManager.Instance.Show<NotoriousMenu>(true);
		}
		else
		{
			MatchManager.Instance.ExitMatch();
		}

		// Hide comes 0.6s after the menu switch or match exit starts, so the popup stays on screen
		// over that change.
		yield return new WaitForSeconds(0.6f);

		Hide();
	}

	/// <summary>
	/// Releases the lock itself, so any caller that closes the popup also frees notifications.
	/// </summary>
	public override void Hide()
	{
		NotificationManager.Instance.RemoveLock(name);
		base.Hide();
	}
}
