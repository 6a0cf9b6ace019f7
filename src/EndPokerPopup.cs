/*
 * Shows the end-of-poker-match reward popup and walks the player from the results screen back out
 * of the match. Show reads a fixed-order argument array (chips as long, reputation as float,
 * tickets as int, placement as int, the Spot, and a won flag) and starts ShowMatchWon, which fades
 * and scales in the title, subtitle and each non-zero reward. Update counts the chip text up while
 * that coroutine has set the show flag. OkClicked starts HideWonRoutine, which sends reward
 * particles off and waits for LevelUI's level animation event when reputation applies. It then
 * either opens NotoriousMenu or exits the match, and finally calls Hide, which releases the
 * notification lock taken in Show.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class EndPokerPopup : BaseMenu
{
    [Header("Text")]
    public LanguageText title;
    public LanguageText subtitle;
    public LanguageText noReputationWonText;
    public Color winTextColor;
    public Color loseTextColor;

    public Text chipsWonText;
    public Text ticketsWonText;
    public Text reputationWonText;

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

    /// <summary>
    /// Set from the sixth Show argument; together with a Notorious spot it sends the player to
    /// NotoriousMenu instead of exiting the match.
    /// </summary>
    private bool _matchWon;

    private long currentAmount;

    private long targetAmount;
    /// <summary>
    /// Time accumulated by CountUp; it is reset to zero once the count reaches its target, so the
    /// next count starts from zero.
    /// </summary>
    private float timer;
    /// <summary>
    /// Set to 1 only when chips were won; otherwise it keeps its last value, which starts at 0, so
    /// the continue button then waits only 0.5s.
    /// </summary>
    private float duration;

    /// <summary>
    /// Amounts from the last Show, kept so HideWonRoutine knows which particle flights and fades to
    /// run; they are cleared once the popup exits the match.
    /// </summary>
    private long chipsWonLast;
    private int ticketsWonLast;
    private long reputationWonLast;

    private bool show;
    private bool won;

    /// <summary>
    /// Set by the LevelUI full-level animation event; HideWonRoutine blocks on it and clears it so
    /// the next popup waits again.
    /// </summary>
    private bool m_ReputationUpdated;

    private DailyChallengeData data;

    private Coroutine hideRoutine;

    private void Awake()
    {
        // Cached once per component lifetime, so SetTimer reads the cooldown and challenge index
        // from this one data object.
        data = DailyChallengeManager.Instance.GetDailyChallengeData();
    }

    private void OnEnable()
    {
        TimeManager.OnTimeValueUpdated += SetTimer;

        LevelUI.OnFullLevelAnimationCompleted += OnFullLevelAnimationCompleted;
    }

    private void OnDisable()
    {
        chipRewardImages.Reset();

        TimeManager.OnTimeValueUpdated -= SetTimer;

        LevelUI.OnFullLevelAnimationCompleted -= OnFullLevelAnimationCompleted;
    }

    private void OnFullLevelAnimationCompleted()
    {
        Debug.Log("[EndPokerPopup] OnFullLevelAnimationCompleted");
        m_ReputationUpdated = true;
    }

    public override void Show(params object[] args)
    {
        HUD.Instance.HideCloseButton();
        // Everything starts transparent or at zero scale so the tweens in ShowMatchWon animate
        // from invisible.
        HideAll();

        // Paired with RemoveLock in Hide, keyed by this object's name.
        NotificationManager.Instance.AddLock(name);
        long chipsWon = (long)args[0];
        float reputationWon = (float)args[1];
        int ticketsWon = (int)args[2];
        int matchPosition = (int)args[3];

        Spot spot = (Spot)args[4];
        _matchWon = (bool)args[5];

        chipHolder.SetActive(false);
        ticketHolder.SetActive(false);
        reputationHolder.SetActive(false);

        base.Show(args);

        // Only the daily challenge popup keeps SetTimer subscribed, so the countdown text
        // refreshes on time ticks just there.
        if (spot.spotType != SpotType.DailyChallengeSpot)
        {
            TimeManager.OnTimeValueUpdated -= SetTimer;
        }

        SoundManager.Instance.PlayMusic("PokerEndWon");
        // Reputation is truncated to int here, e.g. 12.9 becomes 12.
        StartCoroutine(ShowMatchWon(spot, matchPosition, chipsWon, ticketsWon, (int)reputationWon));
    }

    private void HideAll()
    {
        Color transparentColor = new Color(1f,1f,1f,0f);
        chipsWonText.color = transparentColor;
        ticketsWonText.color = transparentColor;
        reputationWonText.color = transparentColor;
        ticketsWonText.color = transparentColor;
        repReward.image.color = transparentColor;

        continueButton.transform.localScale = Vector3.zero;

        background.alpha = 0.0f;
        darkTop.color = transparentColor;
        darkBottom.color = transparentColor;

        title.transform.localScale = Vector3.zero;
        subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;
        noReputationWonText.transform.localScale = Vector3.zero ;
    }

    private IEnumerator ShowMatchWon(Spot spot, int placement, long chipsWon, int ticketsWon, int reputationWon)
    {
        continueButton.interactable = true;
        
        HUD.Instance.EnableShopButtons(false);
        HUD.Instance.EnableProfileButton(false);

        Text titleText = title.GetComponent<Text>();
        HUD.Instance.ticketButton.SetActive(true);
        HUD.Instance.reputationButton.SetActive(true);

        // Defers the fade-ins by one frame after the menu has been shown.
        yield return new WaitForEndOfFrame();

        background.DOFade(1.0f, 0.15f);
        darkTop.DOFade(1.0f, 0.15f);
        darkBottom.DOFade(1.0f, 0.15f);

        int titleFontSize = titleText.fontSize;
        // Placement suffix is drawn at two thirds of the title size using integer division, e.g.
        // 50 gives 50 - 16 = 34.
        float titleSuffixFontSize = titleFontSize - (titleFontSize / 3);

        // For placement 2 this builds "2" followed by the ND text wrapped in a size tag.
        if (spot.spotType == SpotType.MainSpot || MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot))
        {
            title.ShowText("GREAT_X_PLACE", true, string.Empty, placement.ToString(), "<size=" + titleSuffixFontSize + ">" + GetSuffixOf(placement) + "</size>");
        } else
        {
            title.ShowText("GREAT_YOU_WON", true, string.Empty);
        }

        subtitle.ShowText("CLAIM_PRIZE");

        // The region key is one-based, e.g. clusterId 0 looks up REGION_1; clusters 6 and up keep
        // the CLAIM_PRIZE subtitle.
        if (spot.spotType == SpotType.MainSpot && spot.matchInfo.clusterId < 6)
        {
            string clusterName = LanguageManager.GetText("REGION_"+(spot.matchInfo.clusterId+1));

            if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot))
            {
                if (!spot.mainSpotAlreadyCompleted)
                {
                    subtitle.ShowText("UNLOCKED_CLUSTER", true, string.Empty, clusterName);
                }
                else
                {
                    // A main spot that could be completed without gold and was already completed
                    // shows an empty subtitle.
                    subtitle.ShowText(string.Empty);
                }

                
            }
            else
            {
                subtitle.ShowText("UNLOCKED_CLUSTER", true, string.Empty, clusterName);
            }
            
        }      

        titleText.color = winTextColor;

        title.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
        subtitle.GetComponent<RectTransform>().DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(.2f);

        if (chipsWon > 0)
        {
            chipHolder.SetActive(true);
            // Restores the scale that HideWonRoutine tweened to zero on the previous close.
            chipRewardImages.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

            targetAmount = chipsWon;
            chipRewardImages.Show(targetAmount);

            chipsWonLast = chipsWon;

            duration = 1.0f;

            // Starts CountUp from Update; the chip label counts from zero to targetAmount over
            // duration.
            show = true;
            chipsWonText.DOFade(1f, 0.33f);

        }
        else
        {
            chipsWonLast = 0;
        }

        if (ticketsWon > 0)
        {
            ticketRewardImages.transform.localScale = Vector3.one;
            ticketHolder.SetActive(true);
            ticketsWonText.text = ticketsWon + " " + LanguageManager.GetText("TICKETS");
            ticketsWonText.DOFade(1f, 0.33f);

            ticketsWonLast = ticketsWon;

            ticketRewardImages.Animate(ticketsWon, 1.0f);
        }
        else
        {
            ticketsWonLast = 0;
        }
        
        if (reputationWon > 0)
        {
            reputationHolder.SetActive(true);
            reputationWonLast = reputationWon;
            repReward.textField.DOFade(1, 0.33f);
            repReward.image.DOFade(1, 0.33f);

            repReward.Show(reputationWon, duration);
        }
        else if (spot.data.finishedAtPosition < placement && spot.data.finishedAtPosition != 0 && spot.spotType != SpotType.DailyChallengeSpot)
        {
            noReputationWonText.ShowText("NO_REPUTATION_WON");
        }
        else if (spot.spotType == SpotType.DailyChallengeSpot)
        {
            // Fills the text immediately instead of waiting for the next time tick.
            SetTimer();
            noReputationWonText.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(.2f);
        }
        else
        {
            noReputationWonText.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(.2f);
            noReputationWonText.ShowText("NO_REPUTATION_WON_SAME_TROPHY");
            reputationWonLast = 0;
        }

        yield return new WaitForSeconds(duration + 0.5f);

        continueButton.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
    }

    private void SetTimer()
    {
        // While the cooldown has not ended, the remaining difference is shown, e.g. end 1000 and
        // now 940 formats 60.
        if (TimeManager.Instance.RealTime <= data.cooldownEndTime)
        {
            int cooldown = data.cooldownEndTime - TimeManager.Instance.RealTime;
            noReputationWonText.GetComponent<Text>().text = LanguageManager.GetText("CHALLENGE_AVAILABLE_IN") + " <color=#F5184B>" + UITools.FormatTimeSeconds(cooldown) + "</color>";
        }
        else
        {
            // With the cooldown over, a challenge index of 0 shows the completed text; any other
            // index says the next challenge is available.
            if (data.challengeIndex == 0)
            {
                noReputationWonText.GetComponent<Text>().text = LanguageManager.GetText("CHALLENGES_COMPLETED");
            }
            else
            {
                noReputationWonText.GetComponent<Text>().text = LanguageManager.GetText("NEXT_CHALLENGE_AVAILABLE");
            }
        }
    }

    private void Update()
    {
        if (show)
        {
            CountUp();
        }
    }

    private void CountUp()
    {
        timer += Time.deltaTime;

        // Progress is clamped to 1, e.g. duration 1, timer 0.5 and target 1000 gives 500; at or
        // past 1 the exact target is used.
        float percent = timer / duration;
        if (percent > 1)
        {
            percent = 1;
        }

        long amount = percent >= 1 ? targetAmount : (long)Mathf.Lerp(0, targetAmount, percent);
        chipsWonText.text = UITools.ShortFormatNumber(amount) + " " + LanguageManager.GetText("CHIPS");

        // Reaching the target fires the particles once and stops further Update calls to CountUp.
        if (amount == targetAmount)
        {
            chipRewardImages.AddParticles();
            show = false;
            timer = 0f;
        }
    }

    private string GetSuffixOf(int i)
    {
        string suffix = string.Empty;

        // Only the exact values 1, 2 and 3 get their own suffix; every other placement, 21
        // included, gets TH.
        if (i == 1)
        {
            suffix = LanguageManager.GetText("ST");
        }
        else if (i == 2)
        {
            suffix = LanguageManager.GetText("ND");
        }
        else if (i == 3)
        {
            suffix = LanguageManager.GetText("RD");
        }
        else
        {
            suffix = LanguageManager.GetText("TH");
        }

        return suffix;
    }

    public void OkClicked()
    {
        // Disabling the button keeps repeated clicks from starting HideWonRoutine more than once.
        continueButton.interactable = false;

        SoundManager.Instance.PlaySound("ButtonClick");
        hideRoutine = StartCoroutine(HideWonRoutine());

        // The delegate is null-checked because it may have no subscribers.
        if (LevelUI.OnCanPlayQueuedReputationAnimations != null)
        {
            LevelUI.OnCanPlayQueuedReputationAnimations();
        }
    }

    private IEnumerator HideWonRoutine()
    {
        title.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        subtitle.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        continueButton.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        chipRewardImages.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        noReputationWonText.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);

        // The short pauses stagger the chip flight, ticket scale-out and ticket flight after the
        // general scale-out starts.
        yield return new WaitForSeconds(0.1f);

        if (chipsWonLast > 0)
        {
            chipRewardImages.MoveParticles(ParticleTarget.Chips, chipsWonLast);
            chipsWonText.DOFade(0, 0.5f);
        }

        ticketRewardImages.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);

        yield return new WaitForSeconds(0.33f);

        if (ticketsWonLast > 0)
        {
            ticketRewardImages.MoveParticles(ParticleTarget.Tickets, ticketsWonLast);

            ticketsWonText.DOFade(0, 0.5f);
        }

        Debug.Log("EndPokerPopup =>> " + MatchManager.Instance.CurrentSpot.spotType);

        // Daily challenge spots skip the reputation hand-off and just wait 1.5s.
        if (MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
        {
            yield return new WaitForSeconds(1.5f);
        }
        else {
            if (reputationWonLast > 0)
            {   
                repReward.Hide();
            }

            // Called even with zero reputation, and the routine then blocks until
            // OnFullLevelAnimationCompleted sets the flag.
            HUD.Instance.ShowIncreasedReputation(reputationWonLast);

            yield return new WaitUntil(() => (m_ReputationUpdated == true));
            
            m_ReputationUpdated = false;
            
            yield return new WaitForSeconds(.3f);
        }

        HUD.Instance.EnableProfileButton(true);

        if (MatchManager.Instance.CurrentSpot.spotType == SpotType.NotoriousSpot && _matchWon)
        {
            MenuManager.Instance.Show<NotoriousMenu>(true);
        } else {
            MatchManager.Instance.ExitMatch();
        }

        // Clearing these means a later close without a fresh Show sends no particles.
        chipsWonLast = 0;
        ticketsWonLast = 0;
        reputationWonLast = 0;

        yield return new WaitForSeconds(0.6f);

        Hide();
    }

    public override void Hide()
    {
        // Releases the lock taken in Show and drops the stored hide coroutine before the base menu
        // hides.
        NotificationManager.Instance.RemoveLock(name);
        hideRoutine = null;
        base.Hide();
    }
}
