/*
 * Lays out the free-chip cards and pops them in with a staggered scale animation. Show runs the
 * base menu show, then HandleSectionActives decides which cards are active, then Animate starts.
 * Animate reads those active flags, so the visibility pass must run first. A card's own Show may
 * still deactivate it, for example once its reward key is saved. While enabled, the menu hides
 * itself when a daily challenge starts; on disable it stops listening and kills tweens.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsMenu : BaseMenu
{
    [Header("Free Chips Section")]
    public ScrollRectEx scrollRect;
    public Transform content;
    public GameObject sectionDailyChallenge;

    [Space]
    public FreeChipsWatchVideo sectionWatchVideo;
    public FreeChipsDailyBonus sectionDailyBonus;
    public GameObject sectionShare;
    public FreeChipsReferFriend sectionReferFriend;
    public FreeChipsRateUs sectionRateUs;
    public FreeChipsLikeUs sectionLikeUs;
    public FreeChipsFBLogin sectionFBLogin;

    /// <summary>
    /// Saved keys checked by the individual cards; FreeChipsRateUs reads SAVE_KEY_RATEUS directly,
    /// and SAVE_KEY_LIKEUS equals the key FreeChipsLikeUs uses itself.
    /// </summary>
    public const string SAVE_KEY_SHARE = "saveKeyShare";
    public const string SAVE_KEY_RATEUS = "saveKeyRateUs";
    public const string SAVE_KEY_LIKEUS = "saveKeyLikeUs";
    public const string SAVE_KEY_REFERFRIEND = "saveKeyReferFriend";
    public const string SAVE_KEY_FB_LOGIN = "saveKeyReferFriend";

    /// <summary>
    /// Refer-a-friend appears only at 3 or more won matches, and only when the referral manager
    /// reports the feature both available and allowed.
    /// </summary>
    const int REFER_FRIEND_MINIMUM_WON_TOURNAMENTS = 3;

    public override void Show(params object[] args)
    {
        base.Show(args);

        // The platform passed here is GooglePlay, so the mobile branch of the switch picks the
        // cards.
        HandleSectionActives(BuildPlatform.GooglePlay);

        StartCoroutine(Animate());
    }

    /// <summary>
    /// In the mobile branch, rate-us shows only for GooglePlay, and the watch-video and login cards
    /// always run their Show. The daily bonus is hidden and the share card keeps its scene state.
    /// The desktop branch shows only the daily bonus. Like-us runs its Show on every platform,
    /// after the switch.
    /// </summary>
    void HandleSectionActives(BuildPlatform platform)
    {
        switch (platform)
        {
            case BuildPlatform.GooglePlay:
            case BuildPlatform.iOS:
                if (platform == BuildPlatform.GooglePlay)
                {
                    sectionRateUs.Show();
                }
                else
                {
                    sectionRateUs.gameObject.SetActive(false);
                }

                sectionWatchVideo.Show();

                if (Singleton<Statistics>.Instance.data.totalMatchesWon >= REFER_FRIEND_MINIMUM_WON_TOURNAMENTS && Singleton<ReferralManager>.Instance.IsFeatureAvailable && Singleton<ReferralManager>.Instance.AllowFriendReferral)
                {
                    sectionReferFriend.Show();
                }
                else
                {
                    sectionReferFriend.gameObject.SetActive(false);
                }

                sectionDailyBonus.gameObject.SetActive(false);
                sectionFBLogin.Show();
                break;

            case BuildPlatform.Steam:
            case BuildPlatform.Gameroom:
            case BuildPlatform.CaptureBuild:
                sectionDailyBonus.Show();

                sectionWatchVideo.gameObject.SetActive(false);
                sectionShare.gameObject.SetActive(false);
                sectionRateUs.gameObject.SetActive(false);
                sectionReferFriend.gameObject.SetActive(false);
                sectionFBLogin.gameObject.SetActive(false);
                break;
        }

        sectionLikeUs.Show();
    }

    /// <summary>
    /// Needs a CanvasGroup on the scroll rect's object. Fades it out over 0.33 seconds, and after a
    /// 0.2 second delay slides the daily challenge card to local y 0 over 0.5 seconds.
    /// </summary>
    void RemoveSection()
    {
        var group = scrollRect.gameObject.GetComponent<CanvasGroup>();
        group.DOFade(0f, 0.33f);
        sectionDailyChallenge.transform.DOLocalMoveY(0f, 0.5f).SetDelay(0.2f);
    }

    /// <summary>
    /// Horizontal scrolling turns on only when more children are active than the given count: with
    /// a limit of 3, four active children allow scrolling and three do not.
    /// </summary>
    void SetScrollRectScrollable(int activeChilds)
    {
        if (GetActiveChildCount(content) <= activeChilds)
        {
            scrollRect.horizontal = false;
        }
        else
        {
            scrollRect.horizontal = true;
        }
    }

    /// <summary>
    /// Counts direct children only, by each child's own active flag, whether or not the parent is
    /// active.
    /// </summary>
    private int GetActiveChildCount(Transform obj)
    {
        int count = 0;

        foreach (Transform child in obj)
        {
            if (child.gameObject.activeSelf)
                count++;
        }

        return count;
    }

    void OnEnable()
    {
        DailyChallengeManager.OnChallengeStarted += OnChallengeStarted;
    }

    void OnDisable()
    {
        DailyChallengeManager.OnChallengeStarted -= OnChallengeStarted;
        StopCoroutine(Animate());

        KillTweens();
    }

    /// <summary>
    /// The daily challenge card starts its match from this menu, which closes so it is not left
    /// open over the table.
    /// </summary>
    void OnChallengeStarted()
    {
        Hide();
    }

    void KillTweens()
    {
        sectionWatchVideo.DOKill();
        sectionDailyBonus.DOKill();
        sectionShare.transform.DOKill();
        sectionRateUs.DOKill();
        sectionReferFriend.DOKill();
        sectionLikeUs.DOKill();

        scrollRect.DOKill();
        sectionDailyChallenge.transform.DOKill();
    }

    /// <summary>
    /// Every card starts at scale zero. Watch-video and daily bonus scale back up unconditionally,
    /// the others only if active. Each starts 0.1 seconds after the previous one with a 0.5 second
    /// OutBack tween. With share hidden and the rest active, the login card starts at 0.6 seconds
    /// and settles at 1.1. Inactive cards stay at scale zero.
    /// </summary>
    IEnumerator Animate()
    {
        sectionWatchVideo.transform.localScale = Vector3.zero;
        sectionDailyBonus.transform.localScale = Vector3.zero;
        sectionShare.transform.localScale = Vector3.zero;
        sectionRateUs.transform.localScale = Vector3.zero;
        sectionReferFriend.transform.localScale = Vector3.zero;
        sectionLikeUs.transform.localScale = Vector3.zero;
        sectionFBLogin.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(0.1f);
        sectionWatchVideo.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        sectionDailyBonus.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        if (sectionShare.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
            sectionShare.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        if (sectionReferFriend.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
            sectionReferFriend.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        if (sectionRateUs.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
            sectionRateUs.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        if (sectionLikeUs.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
            sectionLikeUs.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        if (sectionFBLogin.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
            sectionFBLogin.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }
    }
}
