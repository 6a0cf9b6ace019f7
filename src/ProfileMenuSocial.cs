/*
 * Drives a profile panel that shows the player's avatar, poker and blackjack statistics, trophy
 * counts, an optional friend-code button and an optional login-reward panel. Show fills every
 * field from singletons, picks a layout, hides the animated elements and starts the Animate
 * coroutine that slides and fades them in. Login and friend-code events can arrive later; their
 * handlers act only while the panel is active in the hierarchy. OnDisable resets the avatar
 * selector and kills the tweens on all animated elements.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class ProfileMenuSocial : SocialMenuContent
{
    public ProfileMenuAvatarSelector avatarSelector;
    /// <summary>
    /// Read from this object's own Animator in Awake and driven through its "openIconSelector"
    /// bool.
    /// </summary>
    private Animator _avatarSelectorAnimator;
    public Image profileAvatar;
    public Text trophyGoldCountText;
    public Text trophySilverCountText;
    public Text trophyBronzeCountText;
    public Text totalMatchesWonText;
    public Text totalHandsWonText;
    public Text bestHandText;
    public Text biggestPotWonText;
    public GameObject facebookLogin;
    public Text facebookRewardText;
    public MoveParticlesComp rewardParticles;
    public Image line;
    public RectTransform statisticsHolder;
    public CanvasGroup statisticsHolderCanvas;
    public RectTransform trophiesHolder;
    public CanvasGroup trophiesHolderCanvas;
    [SerializeField] private Text _objectivesCompletedText = default;
    [SerializeField] private Text m_BlackjackHandsPlayedText = default;
    [SerializeField] private Text m_BlackjackWinRateText = default;
    [SerializeField] private GameObject m_FriendCodeButton = default;
    [SerializeField] private Text m_FriendCodeText = default;

    private void Awake() {
        _avatarSelectorAnimator = GetComponent<Animator>();

        SetAvatar();
        SocialManager.OnAvatarLoaded += OnLoginComplete;
        // The friend-code listener is only added for unauthenticated players, and its handler
        // removes itself after the first call.
        if(!Singleton<SocialManager>.Instance.HasAuthentication()) {
            FriendRequestManager.OnFriendCodeRetrieved += OnFriendCodeRetrieved;
        }
    }

    private void OnDestroy() {
        SocialManager.OnAvatarLoaded -= OnLoginComplete;
        FriendRequestManager.OnFriendCodeRetrieved -= OnFriendCodeRetrieved;
    }

    private void OnLoginComplete() {
        if(!gameObject.activeInHierarchy) { return; }

        SetAvatar();
        facebookLogin.SetActive(false);
    }

    private void OnFriendCodeRetrieved () {
        if ( !gameObject.activeInHierarchy ) { return; }

        ActivateFriendCodeButton();
        AdjustPositions();
        StartCoroutine(AnimateFriendId());
        // Unsubscribing here means the code arrives at most once; OnDestroy's second removal is
        // harmless if it is already gone.
        FriendRequestManager.OnFriendCodeRetrieved -= OnFriendCodeRetrieved;
    }

    private void OnDisable() {
        SetAvatarSelectorState(false);
        StopCoroutine(Animate(facebookLogin.activeSelf));
        StopCoroutine(AnimateFriendId());
        KillTweens();
    }

    public override void Show(params object[] args) {
        // With no friend code the button stays hidden; otherwise it is filled and shown before
        // PrepareForAnimation shrinks it to zero scale.
        if ( string.IsNullOrEmpty(Singleton<FriendRequestManager>.Instance.PlayerFriendCode) ) {
            m_FriendCodeButton.SetActive(false);
        } else {
            ActivateFriendCodeButton();
        }

        // Authenticated players get the layout shifted 60 units up, making room for the
        // friend-code row.
        if ( Singleton<SocialManager>.Instance.HasAuthentication () ) {
            AdjustPositions();
        } else {
            RegularPositions();
        }

        SetAvatar();
        SetStatistics();
        // Once the "saveKeyReferFriend" key exists the login-reward panel is never shown;
        // otherwise its text gets the formatted reward amount in place of {amount}.
        if(Singleton<SaveAndLoadProxy>.Instance.HasKey("saveKeyReferFriend")) {
            facebookLogin.SetActive(false);
        } else {
            facebookLogin.SetActive(true);
            facebookRewardText.text = LanguageManager.GetText("PROFILE_FB_LOGIN_2").Replace("{amount}", UITools.StringFormatCurrency(Singleton<SocialManager>.Instance.GetFacebookLoginRewardAmount()));
        }

        PrepareForAnimation();
        // The panel's visibility is passed in so Animate waits longer before sliding the holders
        // in when it is showing.
        StartCoroutine(Animate (facebookLogin.activeSelf));
    }

    private void SetStatistics() {
        StatisticsData data = Singleton<Statistics>.Instance.data;
        totalMatchesWonText.text = data.totalMatchesWon + "/" + data.totalMatchesPlayed;
        totalHandsWonText.text = data.totalHandsWon + "/" + data.totalHandsPlayed;
        // A stored value of -1 means no hand has been recorded and shows "-"; any other value is
        // cast to HandValue for its localized name.
        bestHandText.text = data.bestHandWon == -1 ? "-" : LanguageManager.GetText((HandValue) data.bestHandWon);
        biggestPotWonText.text = UITools.ShortFormatNumber(data.biggestPotWon, false);
        _objectivesCompletedText.text = data.objectivesCompleted + "";
        m_BlackjackHandsPlayedText.text = data.blackjackHandsPlayed == 0 ? "-" : data.blackjackHandsPlayed + "";
        // Example: 7 won of 12 played gives 58.33, rounded to "58%"; with zero hands played both
        // blackjack texts show "-" instead.
        float winRateVal = data.blackjackHandsWon / (float)data.blackjackHandsPlayed * 100;
        m_BlackjackWinRateText.text = data.blackjackHandsPlayed == 0 ? "-" : System.Math.Round(winRateVal, 0) + "%";
        trophyGoldCountText.text = data.trophyGoldCount + "";
        trophySilverCountText.text = data.trophySilverCount + "";
        trophyBronzeCountText.text = data.trophyBronzeCount + "";
    }

    private void ActivateFriendCodeButton () {
        m_FriendCodeButton.SetActive(true);
        m_FriendCodeText.text = Singleton<FriendRequestManager>.Instance.PlayerFriendCode;

        // Expects a code of at least 12 characters and groups the first 12 in fours, e.g.
        // ABCD1234EFGH becomes "ABCD 1234 EFGH"; anything past 12 is dropped.
        string firstPart = m_FriendCodeText.text.Substring(0, 4);
        string secondPart = m_FriendCodeText.text.Substring(4, 4);
        string thirdPart = m_FriendCodeText.text.Substring(8, 4);

        m_FriendCodeText.text = firstPart + " " + secondPart + " " + thirdPart;
    }

    private void RegularPositions () {
        // Resting layout when no friend-code row is shown; the x values match the slide-in targets
        // used in Animate.
        statisticsHolder.anchoredPosition = new Vector2(-688.5f, -221.5f);
        trophiesHolder.anchoredPosition = new Vector2(136.5f, -381f);
        line.transform.localPosition = new Vector3(0, -285, 0);
    }

    private void AdjustPositions () {
        statisticsHolder.anchoredPosition = new Vector2(-688.5f, -161.5f);
        trophiesHolder.anchoredPosition = new Vector2(136.5f, -321f);
        line.transform.localPosition = new Vector3(0, -225, 0);
    }

    public void SetAvatar() {
        profileAvatar.sprite = PlayerManager.Instance.UserAvatar;
    }

    public void SetAvatarSelectorState(bool state) {
        _avatarSelectorAnimator.SetBool("openIconSelector", state);
    }

    public void OnClickFacebookLogin() {
        SetAvatarSelectorState(false);
        GameEvents.ButtonClicked("fbLoginBtnProfile");
        Singleton<SocialManager>.Instance.FacebookLogin();
    }

    public void OnClickFriendCodeInfo () {
        MenuManager.Instance.Show<FriendCodeMenu>();
    }

    private void PrepareForAnimation() {
        // Zero scale and zero-duration tweens put everything in its hidden start state: holders
        // pushed off to x -900 and 400 and fully transparent.
        facebookLogin.transform.localScale = Vector3.zero;
        line.transform.localScale = Vector3.zero;
        statisticsHolder.DOAnchorPos(new Vector2(-900, statisticsHolder.transform.localPosition.y), 0);
        statisticsHolderCanvas.DOFade(0, 0);
        trophiesHolder.DOAnchorPos(new Vector2(400, trophiesHolder.transform.localPosition.y), 0);
        trophiesHolderCanvas.DOFade(0, 0);
        m_FriendCodeButton.transform.localScale = Vector3.zero;
    }

    private void KillTweens() {
        facebookLogin.transform.DOKill();
        line.transform.DOKill();
        statisticsHolder.DOKill();
        statisticsHolderCanvas.DOKill();
        trophiesHolder.DOKill();
        trophiesHolderCanvas.DOKill();
        m_FriendCodeButton.transform.DOKill();
    }

    private IEnumerator AnimateFriendId() {
        yield return new WaitForSeconds(0.1f);
        m_FriendCodeButton.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Delays 1 second with the login panel visible, else 0.7, then slides and fades the
    /// statistics, 0.2 seconds later the trophies, 0.1 later grows the line, and for authenticated
    /// players grows the friend-code button 0.1 after that.
    /// </summary>
    private IEnumerator Animate(bool fbActive) {
        if (fbActive) {
            yield return new WaitForSeconds(1f);
        } else {
            yield return new WaitForSeconds(0.7f);
        }

        statisticsHolderCanvas.DOFade(1, 0.3f);
        // Only x is animated; y keeps the value set by whichever layout method ran last.
        statisticsHolder.DOAnchorPos(new Vector2(-688.5f, statisticsHolder.transform.localPosition.y), 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.2f);
        trophiesHolderCanvas.DOFade(1, 0.3f);
        trophiesHolder.DOAnchorPos(new Vector2(136.5f, trophiesHolder.transform.localPosition.y), 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        line.transform.DOScale(1, 0.5f);

        if ( Singleton<SocialManager>.Instance.HasAuthentication () ) {
            yield return new WaitForSeconds(0.1f);
            m_FriendCodeButton.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
        }
    }
}
