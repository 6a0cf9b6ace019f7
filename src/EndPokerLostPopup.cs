/*
 * Shows the lost screen for regular and daily challenge matches. Awake caches the daily challenge
 * data, and while the popup is enabled SetTimer rewrites the cooldown text on each TimeManager
 * update. Show resets the elements, takes a notification lock, reads the placement and spot from
 * args 3 and 4, and starts ShowMatchLost. That coroutine picks the texts by spot type, placement
 * and table size. OkClicked runs HideLostRoutine, which shrinks the elements, restores the HUD,
 * frees the lock, exits the match and then hides.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndPokerLostPopup : BaseMenu
{
	public LanguageText title;
	public LanguageText subtitle;
	public LanguageText info;
	public Color winTextColor;
	public Color loseTextColor;
	public Button continueButton;
	public CanvasGroup background;
	public Image darkTop;
	public Image darkBottom;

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
	/// Fetched once in Awake. SetTimer reads cooldownEndTime from this reference each time it runs.
	/// </summary>
	DailyChallengeData data; 

	void Awake()
	{
		data = DailyChallengeManager.Instance.GetDailyChallengeData();
	}

	/// <summary>
	/// SetTimer runs on every time update while enabled, whatever the spot type. The info text is
	/// scaled up only for daily challenge spots.
	/// </summary>
	void OnEnable()
	{
		TimeManager.OnTimeValueUpdated += SetTimer;
	}

	void OnDisable()
	{
		TimeManager.OnTimeValueUpdated -= SetTimer;
	}

	public override void Show(params object[] args)
	{
		HUD.Instance.HideCloseButton();
		HideAll();

		NotificationManager.Instance.AddLock(name);

		int placement = (int)args[3];
		Spot spot = (Spot)args[4];

		base.Show(args);
		SoundManager.Instance.PlayMusic("PokerEndLost");

		StartCoroutine(ShowMatchLost(spot, placement));
	}

	void HideAll()
	{
		Color transparent = new Color(1, 1, 1, 0);

		if(HUD.Instance != null)
		{
			HUD.Instance.HideCloseButton();
		}

		continueButton.transform.localScale = Vector3.zero;

		background.alpha = 0;

		darkTop.color = transparent;
		darkBottom.color = transparent;


		title.transform.localScale = Vector3.zero;
		subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;

		info.transform.localScale = Vector3.zero;
	}

	IEnumerator ShowMatchLost(Spot spot, int placement)
	{
		continueButton.interactable = true;

		HUD.Instance.EnableShopButtons(false);
		HUD.Instance.EnableProfileButton(false);

		Text titleText = title.GetComponent<Text>();
		
		yield return new WaitForEndOfFrame();

		background.DOFade(1, 0.15f);

		darkTop.DOFade(1, 0.15f);
		darkBottom.DOFade(1, 0.15f);

		titleText.rectTransform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
		subtitle.GetComponent<RectTransform>().DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
		
		

		// Uses integer division before the subtraction, so fontSize 40 gives 40 - 13 = 27.
		float titleSuffixFontSize = titleText.fontSize - titleText.fontSize/3;
		if(spot.spotType == SpotType.DailyChallengeSpot)
		{
			info.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);	
			titleText.text = LanguageManager.GetText("TOO_BAD_YOU_LOST");
			subtitle.GetComponent<Text>().text = LanguageManager.GetText("BETTER_LUCK_NEXT_TIME");
			SetTimer();
		}
		else
		{
			// A placement of -1 is replaced by the player count, so a six-player match shows 6
			// with the TH suffix.
			if(placement == -1)
				placement = MatchManager.Instance.CurrentMatchInfo.players;

			// Fills the placeholders with an empty string, the number, and the suffix wrapped in a
			// size tag. Placement 2 at size 27 gives "2" followed by the ND text inside <size=27>.
			title.ShowText("TOO_BAD_X_PLACE", true, string.Empty, placement.ToString(), "<size="+titleSuffixFontSize+">"+GetSuffixOf(placement)+"</size>");

			// SO_CLOSE appears only for fourth place in matches of more than five players.
			if(placement == 4 && spot.matchInfo.players > 5)
			{
				subtitle.ShowText("SO_CLOSE");
			}
			else
			{			
				subtitle.ShowText("TRY_AGAIN");
			}

			// With three or fewer players, this overwrites both texts set above, so no placement
			// is shown.
			if(spot.matchInfo.players <= 3)
			{
				title.ShowText("TOO_BAD_YOU_LOST");
				subtitle.ShowText("TRY_AGAIN");
			}		
			
		}
		titleText.color = loseTextColor;
		


		yield return new WaitForSeconds(0.3f);
		
		continueButton.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// Times are compared as ints. With an end of 1000 and a real time of 940, the text shows 60
	/// seconds, and equal values still show a countdown of 0.
	/// </summary>
	void SetTimer()
	{
		if(TimeManager.Instance.RealTime <= data.cooldownEndTime)
		{
			int time = data.cooldownEndTime - TimeManager.Instance.RealTime;
			info.GetComponent<Text>().text = LanguageManager.GetText("REPLAY_CHALLENGE") + " " + "<color=#F5184B>" + UITools.FormatTimeSeconds(time) +"</color>";
		}
		else
		{
			info.GetComponent<Text>().text = LanguageManager.GetText("CHALLENGE_AVAILABLE");
		}
	}

	/// <summary>
	/// Maps 1, 2 and 3 to the ST, ND and RD keys. Every other value, including 0 and 11, gets TH.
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
		continueButton.interactable = false;
		SoundManager.Instance.PlaySound("ButtonClick");

		StartCoroutine(HideLostRoutine());
	}

	IEnumerator HideLostRoutine()
	{
		title.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		subtitle.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		continueButton.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		info.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);

		yield return new WaitForSeconds(0.5f);

		HUD.Instance.EnableProfileButton(true);
		HUD.Instance.EnableShopButtons(true);

		NotificationManager.Instance.RemoveLock(name);
		// Unlike the notorious popups, this always exits the match, whatever the spot type.
		MatchManager.Instance.ExitMatch();

		yield return new WaitForSeconds(0.6f);

		Hide();
	}

	public override void Hide()
	{
		NotificationManager.Instance.RemoveLock(name);
		base.Hide();
	}
}
