/*
 * Drives the bonus spin progress screen. Awake caches the spinner manager's progress data. Show
 * then copies the stored notification state into the reminder toggle, starts a staggered entry
 * animation and fills the countdown and subtitle texts. While the menu is enabled outside the
 * StartScreen scene, each TimeManager tick rewrites the countdown; OnDisable stops the tweens and
 * drops that subscription. The spin button opens either the paid spin shop or the free spinner,
 * depending on the spinner's button state. The reminder toggle schedules or cancels the bonus spin
 * notification.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpinProgressMenu : BaseMenu
{
    #region Variables

    public Text subTitle;
    public Text nextSpinText;
    public GameObject titles;
    public SpinProgress spinProgress;
    public RectTransform chipsLeft;
    public RectTransform chipsRight;
    public GameObject bottomTexts;
    public Button spinNowButton;
    public Toggle remindMeToggle;
    public GameObject remindMeHolder;

    [SerializeField] private RectTransform[] m_chipsOnSide;

    /// <summary>
    /// Shared reference to the spinner manager's progress data; its cooldownEndTime feeds the
    /// countdown and its index picks the subtitle.
    /// </summary>
    private SpinnerProgressData data;

    #endregion

    #region MonoBehaviour Functions

    public void Awake()
    {
        data = Singleton<SpinnerManager>.Instance.progressData;
        
        remindMeHolder.SetActive(true);
    }

    private void OnEnable()
    {
        // In the StartScreen scene no tick handler is added, so the countdown keeps whatever Show
        // wrote. OnDisable still removes the handler, which C# allows even when it was never
        // added.
        if (SceneManager.GetActiveScene().name == "StartScreen")
            return;

        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }

    private void OnTimeValueUpdated()
    {
        UpdateTime();
    }

    private void UpdateTime()
    {
        // Outside the cooldown state the text shows zero time left. Example: cooldownEndTime 1000
        // and RealTime 940 give 60 seconds to the formatter.
        if (Singleton<SpinnerManager>.Instance.spinButtonState == SpinState.Cooldown)
        {
            int secondsLeft = data.cooldownEndTime - Singleton<TimeManager>.Instance.RealTime;
            nextSpinText.text = LanguageManager.GetText("NEXT_SPIN_TIME")
                .Replace("{timeleft}", UITools.FormatTimeSeconds(secondsLeft));
        }
        else
        {
            int secondsLeft = 0;
            nextSpinText.text = LanguageManager.GetText("NEXT_SPIN_TIME")
                .Replace("{timeleft}", UITools.FormatTimeSeconds(secondsLeft));
        }
    }

    public override void Show(params object[] args)
    {
        // Set before base.Show so the toggle matches the stored notification state;
        // OnClickToggleRemindMe ignores a value that already matches that state.
        remindMeToggle.isOn = Singleton<LocalNotificationManager>.Instance.IsNotificationActive(LocalNotificationType.BONUS_SPIN);
        
        base.Show(args);
        
        if (gameObject.activeSelf)
        {
            StartCoroutine(Animate());
        }

        // Writes the countdown at once, so the text is right before the first tick arrives; once
        // the cooldown has passed, the previous text is left as it is.
        if (Singleton<TimeManager>.Instance.RealTime <= data.cooldownEndTime)
        {
            int secondsLeft = data.cooldownEndTime - Singleton<TimeManager>.Instance.RealTime;
            nextSpinText.text = LanguageManager.GetText("NEXT_SPIN_TIME")
                .Replace("{timeleft}", UITools.FormatTimeSeconds(secondsLeft));
        }

        // An index of 5 picks the next-spin-is-jackpot message; any other index shows the
        // spin-5-times message. Both are upper-cased, with the jackpot wording tinted.
        if (data.index == 5)
        {
            subTitle.text = LanguageManager.GetText("NEXT_SPIN")
                .Replace("{jackpot}", "<color=#FED86B>" + LanguageManager.GetText("JACKPOT_SPIN").ToUpper() 
                                                        + "</color>").ToUpper();
        }   
        else
        {
            subTitle.text = LanguageManager.GetText("SPIN_X_TIMES")
                .Replace("{x}", "5")
                .Replace("{jackpot}", "<color=#FED86B>" 
                                      + LanguageManager.GetText("JACKPOT_SPIN").ToUpper() + "</color>").ToUpper();
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void OnDisable()
    {
        StopCoroutine(Animate());
        // Killing the tweens leaves elements wherever they stopped; Animate resets scales and chip
        // positions itself on the next Show.
        KillTweens();
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
    }

    private void KillTweens()
    {
        titles.transform.DOKill();
        spinProgress.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        bottomTexts.transform.DOKill();
        spinNowButton.DOKill();
    }

    #endregion

    #region Events

    public void OnClickSpinNow()
    {
        // Any state other than the enum's default value sends the player to the paid spin shop
        // instead of the free spinner.
        if (Singleton<SpinnerManager>.Instance.spinButtonState != default(SpinState))
        {
            MenuManager.Instance.ShowWithTransition<SpinShopMenu>(this);
        }
        else
        {
            Singleton<SpinnerManager>.Instance.ShowFreeSpinner();
        }
    }

    public void OnClickToggleRemindMe(bool on)
    {
        // Returns when the toggle already agrees with the stored notification state, so only a
        // real change schedules or cancels the notification.
        if (remindMeToggle.isOn == Singleton<LocalNotificationManager>.Instance.IsNotificationActive(LocalNotificationType.BONUS_SPIN))
            return;
        
        if (on)
            Singleton<SpinnerManager>.Instance.ScheduleNotification();
        else
            Singleton<SpinnerManager>.Instance.UnScheduleNotification();
    }
    
    #endregion

    #region Coroutines

    private IEnumerator Animate()
    {
        titles.transform.localScale = Vector3.zero;
        spinProgress.transform.localScale = Vector3.zero;
        bottomTexts.transform.localScale = Vector3.zero;
        spinNowButton.transform.localScale = Vector3.zero;

        // A zero-duration tween snaps both side chips off-screen before they slide in.
        // m_chipsOnSide needs at least two entries here and in KillTweens.
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1700f,-1100f), 0f);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1700f,-1100), 0f);

        // Each 0.1 s wait staggers the next element's 0.5 s OutBack pop from zero scale.
        yield return new WaitForSeconds(0.1f);

        titles.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        
        spinProgress.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075f,-550f), 1f).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050f,-550), 1f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.1f);

        bottomTexts.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);

        spinNowButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    #endregion
}
