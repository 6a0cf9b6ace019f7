/*
 * Shows the player's level and in-level progress, and animates reputation changes. Each reputation
 * change is queued in m_DataQueue. Playback starts only when OnCanPlayQueuedReputationAnimations
 * is invoked: ReputationQueue waits an initial delay, then hands entries one at a time to
 * AnimateProgressFillWaitOnLevelUp, waiting while m_AlreadyAnimatingProgressFill is set. A
 * level-up fills the bar to full, drains it, plays AnimateToLevel and then fills to the new
 * progress. A scene load cancels playback and snaps the UI to current values, and tweens are
 * grouped under three string IDs so each group can be killed together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelUI : MonoBehaviour
{
    #region Class Variables

    //PROGRESS
    [Header("Progress")]
    [SerializeField] private Image m_ProgressFill = null;

    [SerializeField] private Text m_LevelText = null;
    [SerializeField] private Text m_LevelProgressText = null;

    //ANIMATION
    [Header("Animation Attributes")]
    [SerializeField] private Image m_Star = null;
    [SerializeField] private ParticleSystem m_StarParticles = null;
    [SerializeField] private ParticleSystem m_Pulse = null;
    [SerializeField] private Image m_PulseStar = null;
    [SerializeField] private RectTransform m_Fader = null;
    /// <summary>
    /// Overlay bar used during a level-up: it is set to 1 and tweened to 0 while the main bar snaps
    /// to 0, so the full bar appears to drain.
    /// </summary>
    [SerializeField] private Image m_ProgressFillForAnimation = null;

    /// <summary>
    /// Raised at the end of every AnimateToLevel sequence, after the fader sweep completes.
    /// </summary>
    public static Action OnLevelUpAnimationCompleted;
    /// <summary>
    /// Raised once the queue is empty and the last entry's fill has finished.
    /// </summary>
    public static Action OnFullLevelAnimationCompleted;

    public static readonly string LevelParticlesID = "ReputationRewardParticles";
    /// <summary>
    /// Invoking this starts queue playback; until then reputation changes are only enqueued.
    /// </summary>
    public static Action OnCanPlayQueuedReputationAnimations;

    /// <summary>
    /// Pending changes in arrival order; the front entry is removed as soon as its animation
    /// starts, and ForceStopQueue clears the list.
    /// </summary>
    private List<LevelUIData> m_DataQueue = new List<LevelUIData>();
    private float m_DelayOnFirstInQueue = 1.5f;

    /// <summary>
    /// True from the start of AnimateToLevel until its fader tween completes;
    /// AddFillAmountAfterLevelUp waits on it.
    /// </summary>
    private bool m_IsAnimatingLevelUp = false;
    /// <summary>
    /// Set when a queue entry starts and cleared when that entry's last tween ends; ReputationQueue
    /// waits on it before starting the next entry.
    /// </summary>
    private bool m_AlreadyAnimatingProgressFill = false;
    private bool m_QueueRunning = false;
    /// <summary>
    /// Mirrors whether the menu events are subscribed, so ListenToForcedStateChanges never
    /// subscribes twice; it also gates the automatic fade-out of the progress text.
    /// </summary>
    private bool m_ListeningForcedState = false;
    private Coroutine m_QueueCoroutine = null;

    private readonly string m_LevelUpTweenID = "LevelUpTween";
    private readonly string m_ProgressFillTweenID = "ProgressFillTween";
    private readonly string m_ProgressTextTweenID = "ProgressTextTween";

    #endregion

    #region MonoBehaviour callbacks

    /// <summary>
    /// Forced-state listening starts on, and playback stays off until the static trigger fires.
    /// </summary>
    private void Awake()
    {
        ListenToForcedStateChanges(true);
        GameEvents.OnUserReputationChanged += OnUserReputationChanged;
        SceneManager.sceneLoaded += OnSceneLoaded;

        OnCanPlayQueuedReputationAnimations += PlayQueuedReputationAnimations;
    }

    private void Start()
    {
        ForceUpdateLevelUI();
    }

    /// <summary>
    /// Unsubscribes from every static and global event so a destroyed instance is not called back.
    /// </summary>
    private void OnDestroy()
    {
        ListenToForcedStateChanges(false);
        GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
        SceneManager.sceneLoaded -= OnSceneLoaded;

        OnCanPlayQueuedReputationAnimations -= PlayQueuedReputationAnimations;
    }

    #endregion

    #region Animation Methods

    private IEnumerator DelayedLevelUpAnimation(int level, bool isEndOfAnimation, float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);

        AnimateToLevel(level, isEndOfAnimation);
    }

    /// <summary>
    /// Runs a three-stage chain. First the star and level text shrink, fade and rotate out over
    /// 0.5s. Then the text switches to the new level and the star pops back from scale 1.3 and -30°
    /// with particles. After the text fades in, the pulse star flashes and the fader sweeps from x
    /// -75 to 75. Every tween carries m_LevelUpTweenID so ForceStopQueue can complete them.
    /// </summary>
    private void AnimateToLevel(int level, bool isEndOfAnimation = false)
    {
        m_IsAnimatingLevelUp = true;

        // A zero duration hides the pulse star at once.
        m_PulseStar.DOFade(0, 0).SetId(m_LevelUpTweenID);
        m_LevelText.DOFade(0, 0.2f).SetId(m_LevelUpTweenID);

        m_LevelText.transform.DOScale(0, 0.5f).SetEase(Ease.InExpo).SetId(m_LevelUpTweenID);
        m_Star.DOFade(0, 0.5f).SetEase(Ease.InExpo).SetId(m_LevelUpTweenID);
        m_Star.transform.DORotate(new Vector3(0, 0, 30), 0.5f).SetEase(Ease.InExpo).SetId(m_LevelUpTweenID);
        m_Star.transform.DOScale(0, 0.5f).SetEase(Ease.InExpo).SetId(m_LevelUpTweenID).OnComplete(delegate
        {
            //star reset
            m_Star.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -30));
            m_Star.DOFade(1, 0.2f).SetEase(Ease.OutExpo).SetId(m_LevelUpTweenID);
            m_Star.transform.localScale = new Vector3(1.3f, 1.3f);
            m_Star.transform.DORotate(Vector3.zero, 0.5f).SetEase(Ease.OutExpo).SetId(m_LevelUpTweenID);
            m_Star.transform.DOScale(1, 0.5f).SetEase(Ease.OutExpo).SetId(m_LevelUpTweenID);

            m_StarParticles.Play();

            m_LevelText.transform.localScale = new Vector3(1.5f, 1.5f);
            m_LevelText.text = level.ToString();
            m_LevelText.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetId(m_LevelUpTweenID);

            m_LevelText.DOFade(1, 0.275f).SetEase(Ease.OutBack).SetId(m_LevelUpTweenID).OnComplete(delegate
            {
                m_PulseStar.transform.localScale = Vector2.one;
                m_PulseStar.DOFade(1, 0).SetId(m_LevelUpTweenID);
                m_PulseStar.transform.DOScale(1.2f, 1f).SetEase(Ease.OutExpo).SetId(m_LevelUpTweenID);
                m_PulseStar.DOFade(0, 1).SetId(m_LevelUpTweenID);

                // The fader is moved back to -75 first, so each sweep starts from the same side.
                m_Fader.anchoredPosition = new Vector2(-75, m_Fader.anchoredPosition.y);
                m_Fader.DOAnchorPosX(75, 0.5f).SetDelay(0.5f).SetId(m_LevelUpTweenID).OnComplete(delegate
                {
                    if (OnLevelUpAnimationCompleted != null)
                    {
                        OnLevelUpAnimationCompleted();
                    }

                    // Only a level-up that ends its entry clears the fill flag; otherwise
                    // AddFillAmountAfterLevelUp still has a fill to run and clears the flag
                    // itself.
                    if (isEndOfAnimation)
                    {
                        m_AlreadyAnimatingProgressFill = false;
                    }

                    m_IsAnimatingLevelUp = false;
                });
            });
        });
    }

    /// <summary>
    /// Snaps every level-up visual to its resting state with zero-duration tweens and stops the
    /// particles; the running tweens are ended beforehand by ForceStopQueue.
    /// </summary>
    private void ResetAnimateToLevel()
    {
        m_LevelText.transform.localScale = Vector3.one;
        m_PulseStar.transform.localScale = Vector3.one;
        m_Star.transform.localScale = Vector3.one;

        m_PulseStar.DOFade(0, 0);
        m_LevelText.DOFade(1, 0);

        m_Star.transform.DORotate(Vector3.zero, 0, RotateMode.Fast);

        m_Fader.anchoredPosition = new Vector2(-75, m_Fader.anchoredPosition.y);
        m_StarParticles.Stop();

        m_IsAnimatingLevelUp = false;

        m_Star.DOFade(1, 0);
    }

    /// <summary>
    /// Plays one queue entry. A level-up is detected when the old reputation no longer falls within
    /// data.currentLevel. The main bar starts from the old reputation's progress and tweens to the
    /// new one, passing through full and empty when a level was gained.
    /// </summary>
    private void AnimateProgressFillWaitOnLevelUp(LevelUIData data)
    {
        bool hasLeveledUp = !LevelCalculators.IsOldReputationStillWithinLevel(data.oldReputation, data.currentLevel);

        m_LevelProgressText.DOFade(1, 0.25f).SetId(m_ProgressTextTweenID);

        // Completes the previous entry's fill tweens at once, which runs their OnComplete
        // callbacks, before the bars are reset for this entry.
        if (m_AlreadyAnimatingProgressFill)
        {
            DOTween.Kill(m_ProgressFillTweenID, true);
        }

        m_AlreadyAnimatingProgressFill = true;

        m_ProgressFillForAnimation.fillAmount = 0;

        float currentLevelReputation;

        if (hasLeveledUp)
        {
            //If the user has leveled up, they must animate to 100% first
            currentLevelReputation = LevelCalculators.GetCalculatedReputationProgress(data.oldReputation, data.currentLevel, true);
        }
        else
        {
            currentLevelReputation =
                LevelCalculators.GetCalculatedReputationProgress(data.oldReputation, data.currentLevel, false);
        }

        SetFillAmountManual(currentLevelReputation);

        float newRepFillAmount =
            LevelCalculators.GetCalculatedReputationProgress(data.newReputation, data.currentLevel, false);

        if (hasLeveledUp)
        {
            // The new reputation sits exactly at the start of the new level, so no second fill is
            // needed; the level-up animation ends the entry with isEndOfAnimation true.
            if (newRepFillAmount == 0)
            {
                m_ProgressFill.DOFillAmount(1, 1).SetEase(Ease.InOutExpo).SetId(m_ProgressFillTweenID)
                    .OnComplete(delegate
                    {
                        m_ProgressFillForAnimation.fillAmount = 1;
                        m_ProgressFillForAnimation.DOFillAmount(0, 1).SetEase(Ease.InOutExpo).SetId(m_ProgressFillTweenID);
                        SetFillAmountManual(0);
                        AnimateToLevel(data.currentLevel, true);
                    });
            }
            else
            {
                //If a user leveled up, we need to animate to the end of this level, then go to 0, animate to the new level plus this new reputation. 
                m_ProgressFill.DOFillAmount(1, 1).SetEase(Ease.InOutExpo).SetId(m_ProgressFillTweenID)
                    .OnComplete(delegate
                    {
                        // There is still progress to add in the new level, so the coroutine runs
                        // the level-up and then the remaining fill.
                        StartCoroutine(AddFillAmountAfterLevelUp(data, newRepFillAmount));
                    });
            }

            // The text counts from the old progress up to the previous level's total, then resets
            // to "0/total" for the current level.
            UpdateProgressText(data, true, false, true);
        }
        else
        {
            // No level-up: the text counts from the old to the new progress within the current
            // level.
            UpdateProgressText(data);

            m_ProgressFill.DOFillAmount(newRepFillAmount, 1).SetId(m_ProgressFillTweenID).SetEase(Ease.InOutExpo)
                .OnComplete(delegate
                {
                    m_AlreadyAnimatingProgressFill = false;
                });
        }
    }

    /// <summary>
    /// Tweens an int counter over 1s and rewrites "progress/total" on every update (for example
    /// "40/100"). previousLevel moves both values one level down, and animatingPastMiddlePoint
    /// starts the count from 0. stoppingAtMiddlePoint counts to the previous level's total, then
    /// fades out and types "0/total" for the current level. At max level a localized label is shown
    /// with no tween.
    /// </summary>
    private void UpdateProgressText(LevelUIData data, bool previousLevel = false, bool animatingPastMiddlePoint = false,
        bool stoppingAtMiddlePoint = false)
    {
        bool isMaxLevel = data.currentLevel == LevelManager.MAX_LEVEL;
        if (!isMaxLevel)
        {
            int progress =
                animatingPastMiddlePoint
                    ? 0
                    : Singleton<LevelManager>.Instance.GetDisplayProgressByLevel(data.oldReputation,
                        data.currentLevel - (previousLevel ? 1 : 0));

            DOTween.To(() => { return progress; }, x => { progress = x; },
                    (!stoppingAtMiddlePoint)
                        ? Singleton<LevelManager>.Instance.GetDisplayProgressByLevel(data.newReputation,
                            data.currentLevel - (previousLevel ? 1 : 0))
                        : Singleton<LevelManager>.Instance.GetDisplayTotalProgressByLevel(data.currentLevel - 1), 1)
                .OnUpdate(delegate
                {
                    // On 4:3 screens both numbers go through UITools.ShortFormatNumber to keep the
                    // text short.
                    if (GameManager.Instance.Is4by3())
                    {
                        m_LevelProgressText.text = UITools.ShortFormatNumber(progress) + "/" +
                                                   UITools.ShortFormatNumber(
                                                       Singleton<LevelManager>.Instance.GetDisplayTotalProgressByLevel(
                                                           data.currentLevel - (previousLevel ? 1 : 0)));
                    }
                    else
                    {
                        m_LevelProgressText.text = progress + "/" + Singleton<LevelManager>.Instance
                                                       .GetDisplayTotalProgressByLevel(data.currentLevel -
                                                                                       (previousLevel ? 1 : 0));
                    }
                })
                .OnComplete(delegate
                {
                    // Fades the text out only when no entries remain, this is not the mid-point
                    // stop, and menu listening is active.
                    if (m_DataQueue.Count <= 0 && !stoppingAtMiddlePoint && m_ListeningForcedState)
                    {
                        m_LevelProgressText.DOFade(0, 1).SetDelay(0.5f).SetId(m_ProgressTextTweenID);
                    }

                    if (stoppingAtMiddlePoint)
                    {
                        m_LevelProgressText.DOFade(0, 0.25f).SetId(m_ProgressTextTweenID).OnComplete(delegate
                        {
                            m_LevelProgressText.text = string.Empty;
                            m_LevelProgressText.DOFade(1, 0.2f).SetDelay(0.5f).SetId(m_ProgressTextTweenID);

                            if (GameManager.Instance.Is4by3())
                            {
                                m_LevelProgressText.DOText(0 + "/" + UITools.ShortFormatNumber(
                                        Singleton<LevelManager>.Instance.GetDisplayTotalProgressByLevel(
                                            data.currentLevel)), 0.5f).SetEase(Ease.OutExpo).SetDelay(0.5f)
                                    .SetId(m_ProgressTextTweenID);
                            }
                            else
                            {
                                m_LevelProgressText.DOText(0 + "/" + Singleton<LevelManager>.Instance
                                    .GetDisplayTotalProgressByLevel(data.currentLevel), 0.5f).SetEase(Ease.OutExpo)
                                    .SetDelay(0.5f).SetId(m_ProgressTextTweenID);
                            }
                        });
                    }
                });
        }
        else
        {
            m_LevelProgressText.text = LanguageManager.GetText("MAX_LEVEL").ToUpper();
        }
    }

    /// <summary>
    /// Second half of a level-up entry: drains the overlay, runs AnimateToLevel without ending the
    /// entry, and waits for it to finish. It then counts the text from 0 and fills to the new
    /// fraction; that fill's completion releases the queue.
    /// </summary>
    private IEnumerator AddFillAmountAfterLevelUp(LevelUIData data, float fillAmount)
    {
        m_ProgressFillForAnimation.fillAmount = 1;
        m_ProgressFillForAnimation.DOFillAmount(0, 1).SetEase(Ease.InOutExpo).SetId(m_ProgressFillTweenID);
        SetFillAmountManual(0);
        AnimateToLevel(data.currentLevel);
        yield return new WaitUntil(() => !m_IsAnimatingLevelUp);
        m_LevelProgressText.DOFade(1, 0.25f).SetId(m_ProgressTextTweenID);
        UpdateProgressText(data, false, true);
        //add the fill amount
        m_ProgressFill.DOFillAmount(fillAmount, 1).SetId(m_ProgressFillTweenID).SetEase(Ease.InOutExpo)
            .OnComplete(delegate { m_AlreadyAnimatingProgressFill = false; });
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Subscribes or unsubscribes the menu visibility handlers, and returns early when already in
    /// the requested state.
    /// </summary>
    private void ListenToForcedStateChanges(bool value)
    {
        if (m_ListeningForcedState == value)
        {
            return;
        }

        m_ListeningForcedState = value;

        if (m_ListeningForcedState)
        {
            StatusSymbolMenu.OnStatusSymbolMenuActiveStateChanged += OnForcedActiveStateChanged;
            BaseMenu.OnMenuOpened += OnMenuOpened;
            BaseMenu.OnMenuClosed += OnMenuClosed;
            SocialMenu.OnSocialMenuClosed += OnSocialMenuClosed;
        }
        else
        {
            StatusSymbolMenu.OnStatusSymbolMenuActiveStateChanged -= OnForcedActiveStateChanged;
            BaseMenu.OnMenuOpened -= OnMenuOpened;
            BaseMenu.OnMenuClosed -= OnMenuClosed;
            SocialMenu.OnSocialMenuClosed -= OnSocialMenuClosed;
        }
    }

    private void OnSocialMenuClosed()
    {
        m_LevelProgressText.DOFade(0, 0.25f);
    }

    /// <summary>
    /// The progress text is shown only while the menu named "SocialMenu" is open.
    /// </summary>
    private void OnMenuClosed(string menuName)
    {
        if (menuName == "SocialMenu")
        {
            m_LevelProgressText.DOFade(0, 0.25f);
        }
    }

    private void OnMenuOpened(string menuName)
    {
        if (menuName == "SocialMenu")
        {
            m_LevelProgressText.DOFade(1, 0.25f);
        }
    }

    /// <summary>
    /// Records the user level as read when the event arrives, and all of this entry's calculations
    /// use it.
    /// </summary>
    private void OnUserReputationChanged(float oldReputation, float newReputation)
    {
        EnqueueReputation(new LevelUIData(oldReputation, newReputation,
            Singleton<LevelManager>.Instance.GetUserLevel()));
    }

    /// <summary>
    /// Stops menu events from fading the text during playback, and starts at most one queue
    /// coroutine.
    /// </summary>
    private void PlayQueuedReputationAnimations()
    {
        ListenToForcedStateChanges(false);

        if (!m_QueueRunning)
        {
            m_QueueCoroutine = StartCoroutine(ReputationQueue());
        }
    }

    /// <summary>
    /// Order matters here: stopping the queue completes the level-up tweens before the visuals are
    /// reset. Text tweens are then killed, the text is hidden, and the UI is snapped to stored
    /// values.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        ForceStopQueue();
        ResetAnimateToLevel();

        DOTween.Kill(m_ProgressTextTweenID);
        m_LevelProgressText.DOFade(0, 0);

        ForceUpdateLevelUI();
        ListenToForcedStateChanges(true);
    }

    /// <summary>
    /// Shows or hides the progress text to follow the menu's active state.
    /// </summary>
    private void OnForcedActiveStateChanged(bool changedToState)
    {
        m_LevelProgressText.DOFade(changedToState ? 1 : 0, 0.25f);
    }

    #endregion

    #region Reputation Queue

    private void EnqueueReputation(LevelUIData data)
    {
        m_DataQueue.Add(data);
    }

    /// <summary>
    /// Cancels playback and drops every pending entry, then resets the flags and tweens and snaps
    /// the UI to current values.
    /// </summary>
    private void ForceStopQueue()
    {
        if (m_QueueCoroutine != null)
        {
            StopCoroutine(m_QueueCoroutine);
            m_QueueCoroutine = null;
        }

        m_QueueRunning = false;
        m_DataQueue.Clear();

        m_AlreadyAnimatingProgressFill = false;

        m_IsAnimatingLevelUp = false;

        // Fill tweens are killed without completing, so their callbacks start no level-up, and the
        // animation fill is reset by hand. Level-up tweens are completed so their end values apply.
        // m_AlreadyAnimatingProgressFill and m_IsAnimatingLevelUp are cleared first, and they are
        // cleared again here because level-up completion callbacks may set them.
        DOTween.Kill(m_ProgressFillTweenID);
        m_ProgressFillForAnimation.fillAmount = 0;
        DOTween.Kill(m_LevelUpTweenID, true);

        ListenToForcedStateChanges(true);
        ForceUpdateLevelUI();
    }

    /// <summary>
    /// Entries added during playback are still played, because the loop checks the count again
    /// after each wait.
    /// </summary>
    private IEnumerator ReputationQueue()
    {
        m_QueueRunning = true;

        yield return new WaitForSeconds(m_DelayOnFirstInQueue);

        while (m_DataQueue.Count > 0)
        {
            // Waits for the previous entry to finish before starting the next one.
            yield return new WaitWhile(() => { return m_AlreadyAnimatingProgressFill == true; });

            AnimateProgressFillWaitOnLevelUp(m_DataQueue[0]);
            m_DataQueue.RemoveAt(0);
        }

        // Waits for the last entry's fill before menu listening resumes and completion is
        // announced.
        yield return new WaitUntil(() => { return !m_AlreadyAnimatingProgressFill; });

        m_QueueRunning = false;
        ListenToForcedStateChanges(true);

        if (OnFullLevelAnimationCompleted != null)
        {
            OnFullLevelAnimationCompleted();
        }
    }

    #endregion

    #region Manual Fill Amount to Reputation

    /// <summary>
    /// Converts reputation into a fill fraction for the user's current level.
    /// </summary>
    private void SetFillAmountManualToReputation(float reputation)
    {
        m_ProgressFill.fillAmount =
            LevelCalculators.GetCalculatedReputationProgress(reputation,
                Singleton<LevelManager>.Instance.GetUserLevel(), false);
    }

    private void SetFillAmountManual(float fillAmount)
    {
        m_ProgressFill.fillAmount = fillAmount;
    }

    /// <summary>
    /// Snaps the bar, level number and progress text to stored values without animating.
    /// </summary>
    private void ForceUpdateLevelUI()
    {
        SetFillAmountManualToReputation(PlayerManager.Instance.UserInfo.Reputation);
        m_LevelText.text = Singleton<LevelManager>.Instance.GetUserLevel().ToString();
        m_LevelProgressText.text = Singleton<LevelManager>.Instance.GetDisplayProgress();
    }

    #endregion
}
