/*
 * Runs the objectives menu panel shown while no new objectives are on offer: it displays a
 * countdown to the next refill, syncs the remind-me toggle with the scheduled local notification,
 * and plays a staggered entrance. The countdown follows TimeManager updates from OnEnable until
 * OnDisable. Toggling remind-me schedules or cancels a notification timed for the refill, and OK
 * hides the objective menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IdleWithoutObjectivesPanel : MonoBehaviour
{
    #region FIELDS
    [SerializeField] private Text _nextObjectiveText;
    [SerializeField] private GameObject _titles;
    [SerializeField] private GameObject _middleTexts;
    [SerializeField] private GameObject _bottomTexts;
    [SerializeField] private Button _okButton;
    [SerializeField] private RectTransform[] m_chipsOnSide;
    [SerializeField] private RectTransform _cardDeck;
    [SerializeField] public Toggle remindMeToggle;

    private ObjectiveData getObjective;

    private int _timeUntilNextObjective;
    #endregion

    #region UNITY CYCLE METHODS
    private void OnEnable()
    {
        // Brings the toggle in line with whether the objectives notification is currently
        // scheduled, writing isOn only when the two differ.
        var isNotificationActive = LocalNotificationManager.Instance.IsNotificationActive(LocalNotificationType.OBJECTIVES_AVAILABLE);
        if (remindMeToggle.isOn != isNotificationActive)
        {
            remindMeToggle.isOn = isNotificationActive;
        }

        // Fills the countdown text right away, before the first TimeManager update arrives.
        OnTimeValueUpdated();
        getObjective = ObjectivesManager.Instance.GetActiveObjective();
        StartCoroutine(AnimateIdleWithoutObjectives());
        // Subscribes after the first fill; OnDisable removes the handler so a hidden panel stops
        // updating.
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }
    private void OnTimeValueUpdated()
    {
        // The refill duration is formatted with FormatTimeSeconds, so it is read as seconds, for
        // example 3600 shown as one hour.
        _timeUntilNextObjective = ObjectivesManager.Instance.GetRefillDuration();
        _nextObjectiveText.text = UITools.FormatTimeSeconds(_timeUntilNextObjective);
    }
    private void OnDisable()
    {
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
        StopCoroutine(AnimateIdleWithoutObjectives());
        KillTweens();
    }
    #endregion

    #region METHODS
    private void KillTweens()
    {
        _titles.transform.DOKill();
        _middleTexts.transform.DOKill();
        _bottomTexts.transform.DOKill();
        _okButton.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        _cardDeck.DOKill();

    }
    #endregion

    #region IENUMERATORS

    private IEnumerator AnimateIdleWithoutObjectives()
    {
        // Every element starts collapsed or off-screen, then they scale and slide in at 0.1 s
        // steps, with the OK button and deck last.
        _titles.transform.localScale = Vector3.zero;
        _middleTexts.transform.localScale = Vector3.zero;
        _bottomTexts.transform.localScale = Vector3.zero;
        _okButton.transform.localScale = Vector3.zero;
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1700, -1100), 0f);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1700, -1100), 0f);
        _cardDeck.DOAnchorPos(new Vector2(17f, -250f), 0f);

        yield return new WaitForSeconds(0.1f);
        _titles.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        _middleTexts.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        _bottomTexts.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075, -550), 1f).SetEase(Ease.OutBounce);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050, -550), 1f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(0.1f);
        _okButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        _cardDeck.DOAnchorPos(new Vector2(17f, 25f), 0.5f).SetEase(Ease.OutBounce);

    }
    #endregion

    #region BUTTON METHODS
    public void OnOkClicked()
    {
        MenuManager.Instance.Hide("ObjectiveMenu");
    }

    public void OnRemindMeClicked(bool on)
    {
        if(on)
        {
            var gameName = LanguageManager.GetText("POKER_WORLD");
            var message = LanguageManager.GetText("OBJECTIVES_AVAILABLE_NOTIFICATION");
            // Fire time is the current real time plus the remaining refill duration, so the
            // reminder lands when new objectives become available.
            var fireTime = TimeManager.Instance.RealTime + ObjectivesManager.Instance.GetRefillDuration();
            LocalNotificationManager.Instance.ScheduleLocalNotification(LocalNotificationType.OBJECTIVES_AVAILABLE, gameName, message, fireTime);
        }
        else
        {
            LocalNotificationManager.Instance.UnScheduleNotification(LocalNotificationType.OBJECTIVES_AVAILABLE);
        }
    }

    #endregion
}
