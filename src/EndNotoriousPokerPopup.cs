/*
 * Shows the reward screen after the user beats a notorious opponent. Show reads the chips,
 * multiplier, tickets, placement, spot and won flag from args, then starts ShowMatchWon. That
 * coroutine moves the user one place up the notorious list, animates the texts in, and arms the
 * chip count-up that Update drives through the shared targetAmount, duration and show fields.
 * Ticket and reputation rows appear only for positive amounts. OkClicked starts HideWonRoutine and
 * raises LevelUI's queued-reputation event. The routine sends reward particles to the HUD and
 * waits for LevelUI's level-animation callback, which sets m_ReputationUpdated. It then opens the
 * notorious menu or exits the match.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndNotoriousPokerPopup : BaseMenu
{
	public LanguageText title;
	public LanguageText subtitle;
	public Color winTextColor;
	public Color loseTextColor;
	public Text chipsWonText;
	public Text ticketsWonText;
	public Text reputationWonText;
	public MessageObjectUI messageObj;
	public GameObject chipHolder;
	public GameObject ticketHolder;
	public GameObject reputationHolder;
	public TicketRewardImages ticketRewardImages;
	public ChipRewardImages chipRewardImages;
	public ParticleSystem chipsSparkleParticles;

	public UIReputationReward repReward;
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

	public override void Show(params object[] args)
	{

		HUD.Instance.HideCloseButton();
		HUD.Instance.chipsButton.SetActive(true);
		HideAll();

		NotificationManager.Instance.AddLock(name);

		long chipsWon = (long)args[0];
		// Unboxed as a float, then truncated to an int and passed on as the reputation amount. For
		// example, 2.9f gives 2, and 0.5f gives 0, which leaves the reputation row hidden.
		float chipMultiplier = (float)args[1];
		int ticketsWon = (int)args[2];
		int placement = (int)args[3];
		Spot spot = (Spot)args[4];
		_matchWon = (bool)args[5];



		// All three holders start off. The chip holder is always turned on later, and the other
		// two only when their amount is above zero.
		chipHolder.SetActive(false);
		ticketHolder.SetActive(false);
		reputationHolder.SetActive(false);

		base.Show(args);
		SoundManager.Instance.PlayMusic("PokerEndWon");

		StartCoroutine(ShowMatchWon(spot, placement, chipsWon, ticketsWon, (int)chipMultiplier));	
	}

	/// <summary>
	/// Set by the LevelUI event handler, polled by HideWonRoutine and cleared there, so each hide
	/// waits for a fresh event.
	/// </summary>
	bool m_ReputationUpdated;

	/// <summary>
	/// Subscribed only while enabled, because OnDisable removes the handler. An event raised while
	/// the popup is inactive never sets the flag.
	/// </summary>
	void OnEnable()
	{
		LevelUI.OnFullLevelAnimationCompleted += OnFullLevelAnimationCompleted;
	}

	void OnFullLevelAnimationCompleted(){
		Debug.Log($"[EndPokerPopup] OnFullLevelAnimationCompleted");
		m_ReputationUpdated = true;
	}

	void HideAll()
	{
		Color transparent = new Color(1, 1, 1, 0);

		chipsWonText.DOFade(0, 0);
		ticketsWonText.DOFade(0, 0);
		reputationWonText.color = transparent;
		repReward.image.color = transparent;

		continueButton.transform.localScale = Vector3.zero;

		background.alpha = 0;

		darkTop.color = transparent;
		darkBottom.color = transparent;

		title.transform.localScale = Vector3.zero;
		subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;

		messageObj.GetComponent<CanvasGroup>().alpha = 0;
	}

	IEnumerator ShowMatchWon(Spot spot, int placement, long chipsWon, int ticketsWon, int reputationWon)
	{
		continueButton.interactable = true;

		NotoriousPlayer notorious = NotoriousList.Instance.GetPlayer(MatchManager.Instance.CurrentMatchInfo.spotId);

		Text titleText = title.GetComponent<Text>();

		HUD.Instance.EnableShopButtons(false);
		HUD.Instance.EnableProfileButton(false);

		HUD.Instance.ticketButton.SetActive(true);
		HUD.Instance.reputationButton.SetActive(true);

		// Lowers the stored user position by one each time this coroutine runs. The opponent index
		// is zero-based, so the title shows index plus one: index 4 reads as 5.
		NotoriousList.Instance.UserNotoriousPosition = NotoriousList.Instance.UserNotoriousPosition - 1;
		
		title.ShowText("DEFEATED_NOTORIOUS", true, (notorious.notoriousListPosition+1).ToString());
		
		subtitle.ShowText("CLAIM_PRIZE", false);

		titleText.color = winTextColor;

		messageObj.SetPlayer(notorious.notoriousListPosition);
		messageObj.SetMessageText(NotoriousList.Instance.GetMessageKey(NotoriousList.NotoriousMessageType.CHALLENGE_USERWON, notorious), notorious.notoriousListPosition);

		yield return new WaitForEndOfFrame();

		background.DOFade(1, 0.15f);

		darkTop.DOFade(1, 0.15f);
		darkBottom.DOFade(1, 0.15f);

		titleText.rectTransform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
		subtitle.GetComponent<RectTransform>().DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);

		yield return new WaitForSeconds(0.4f);

		messageObj.GetComponent<CanvasGroup>().DOFade(1, 0.4f).SetEase(Ease.OutBack);

		yield return new WaitForSeconds(0.2f);

		chipHolder.SetActive(true);
		chipRewardImages.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

		// Update reads these fields. Setting show to true makes it call CountUp every frame until
		// the target is reached, and duration also sets the length of the ticket and reputation
		// animations.
		targetAmount = chipsWon;
		chipsWonLast = chipsWon;

		duration = 1;
		show = true;


		chipsWonText.DOFade(1, 0.33f);


		// When an amount is zero, ticketsWonLast or reputationWonLast is left as it was, and
		// HideWonRoutine still passes that value on.
		if(ticketsWon > 0)
		{
			ticketRewardImages.transform.localScale = Vector3.one;
			ticketHolder.SetActive(true);
			ticketsWonText.text = ticketsWon + " " + LanguageManager.GetText("TICKETS");
			ticketsWonText.DOFade(1, 0.33f);
			ticketsWonLast = ticketsWon;
			ticketRewardImages.Animate(ticketsWon, duration);
		}

		if(reputationWon > 0)
		{
			reputationHolder.SetActive(true);
			reputationWonLast = reputationWon;
			repReward.textField.DOFade(1, 0.33f);
			repReward.image.DOFade(1, 0.33f);
			repReward.Show(reputationWon, duration);
		}

		// The continue button starts scaling in 1.5s after the reward animations begin.
		yield return new WaitForSeconds(duration + 0.5f);

		continueButton.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);

		
	}

	void Update()
	{
		if(show)
		{
			CountUp();
		}
	}

	/// <summary>
	/// Linear count-up driven by Update. The timer adds deltaTime each frame, and per = timer /
	/// duration is capped at 1. With duration 1, timer 0.25 and target 1000, the text shows 250.
	/// When the result equals the target, the method adds particles, clears show and resets the
	/// timer. A target of 0 matches on the first frame and stops at once.
	/// </summary>
	void CountUp()
	{
		timer += Time.deltaTime;
		float per = timer / duration;
		if(per > 1)
		{
			per = 1;
		}

		// Mathf.Lerp works in float, so in-between values for large amounts are approximate. The
		// final frame uses targetAmount directly, so the last value shown is exact.
		long result = per >= 1 ? targetAmount : (long)Mathf.Lerp(0, targetAmount, per);
		chipsWonText.text = UITools.ShortFormatNumber(result, true, 10000, 3) + " " + LanguageManager.GetText("CHIPS");


		// Passed the final amount every frame, not the counted value.
		chipRewardImages.Show(targetAmount);

		if(result == targetAmount)
		{
			chipRewardImages.AddParticles();
			show = false;
			timer = 0;
		}
	}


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

		StartCoroutine(HideWonRoutine());

        // Raised right after the hide routine starts, so queued reputation animations can run
        // during its first waits.
        if (LevelUI.OnCanPlayQueuedReputationAnimations != null)
		{
			LevelUI.OnCanPlayQueuedReputationAnimations();
		}
	}

	IEnumerator HideWonRoutine()
	{
		title.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		subtitle.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		continueButton.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		
		chipRewardImages.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		messageObj.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetEase(Ease.InBack);
		
		// Staggered exit: 0.1s in, the tickets shrink and the chip particles fly to the HUD chips.
		// 0.33s later the ticket particles follow and the reputation reward is handed to the HUD.
		yield return new WaitForSeconds(0.1f);

		ticketRewardImages.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
		chipRewardImages.MoveParticles(ParticleTarget.Chips, chipsWonLast);
		chipsWonText.DOFade(0, 0.5f);

		yield return new WaitForSeconds(0.33f);
		
		ticketRewardImages.MoveParticles(ParticleTarget.Tickets, ticketsWonLast);
		ticketsWonText.DOFade(0, 0.5f);

		repReward.Hide(1, true);
		HUD.Instance.ShowIncreasedReputation(reputationWonLast);

		// Has no timeout. The routine stays here until LevelUI raises
		// OnFullLevelAnimationCompleted while this popup is enabled.
		yield return new WaitUntil(() => { 
			bool a = true;
			return m_ReputationUpdated == a;
		});

		m_ReputationUpdated = false;

		yield return new WaitForSeconds(0.3f);

		HUD.Instance.EnableShopButtons(true);
		HUD.Instance.EnableProfileButton(true);

		// Like the lost popup, this checks the spot at click time together with the won flag from
		// Show.
		if(MatchManager.Instance.CurrentSpot.spotType == SpotType.NotoriousSpot && _matchWon)
		{
			// Closed before the ladder opens, so the HUD's close button goes to the ladder.
			Hide();
			MenuManager.Instance.Show<NotoriousMenu>(true);
		}
		else
		{
			MatchManager.Instance.ExitMatch();
		}

		yield return new WaitForSeconds(0.6f);

		NotificationManager.Instance.RemoveLock(name);
		Hide();
	}

	public override void Hide()
	{
		NotificationManager.Instance.RemoveLock(name);
		base.Hide();
	}

	/// <summary>
	/// Unsubscribes, clears the chip images and frees the lock, so disabling the popup
	/// mid-animation does not leave notifications blocked.
	/// </summary>
	void OnDisable()
	{
		LevelUI.OnFullLevelAnimationCompleted -= OnFullLevelAnimationCompleted;
		chipRewardImages.Reset();
		NotificationManager.Instance.RemoveLock(name);
	}
}
