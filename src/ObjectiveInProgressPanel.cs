/*
 * Shows the running objective's progress, time left and reward, and keeps the progress and time
 * labels live. On enable it reads the active objective, fills the texts, computes the time left
 * once and starts the intro animation. It then subscribes to TimeManager's time updates and
 * ObjectivesManager's progress changes. OnDisable removes both handlers, so they stop on a hidden
 * panel and do not pile up across repeated enables. The OK button hides the whole ObjectiveMenu
 * through MenuManager.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveInProgressPanel : MonoBehaviour
{
    [SerializeField]
    private Text subTitle;
    [SerializeField]
    private Text objectiveProgress;
    [SerializeField]
    private Text timeleft;
    [SerializeField]
    private Text _chipsText;
    [SerializeField]
    private Text _ticketText;
    [SerializeField]
    private ChipRewardImages showChips;
    [SerializeField]
    private TicketRewardImages showTickets;
    [SerializeField]
    private GameObject chipHolder;
    [SerializeField]
    private GameObject ticketHolder;
    [SerializeField]
    private GameObject rewardHolder;

    [SerializeField]
    private GameObject _titles;
    [SerializeField]
    private Button _okButton;

    [SerializeField]
    private RectTransform[] m_chipsOnSide;

    private ObjectiveData getObjective;

    /// <summary>
    /// Remaining time, clamped at zero, recomputed on every TimeManager update.
    /// </summary>
    private int _timeleft;

    void OnEnable()
    {
        getObjective = Singleton<ObjectivesManager>.Instance.GetActiveObjective();
        SetText();
        // Called directly so the label is correct before the first time event arrives.
        OnTimeValueUpdated();
        StartCoroutine(AnimateInProgress());

        // Subscribed after getObjective is assigned, because both handlers read it.
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
        ObjectivesManager.OnObjectiveProgressChanged += OnObjectiveProgressChanged;
    }

    /// <summary>
    /// Uses the event's current amount with the same formatting as SetText: chip objectives shorten
    /// both sides, and other types print plain integers such as "4/10".
    /// </summary>
    private void OnObjectiveProgressChanged(int currentAmount, int previousAmount)
    {
        if (getObjective.objectiveType == ObjectiveType.WIN_CHIPS)
        {
            objectiveProgress.text = UITools.ShortFormatNumber(currentAmount, false, 10000, 3) + "/" + UITools.ShortFormatNumber(getObjective.targetAmount, false, 10000, 3);
        }
        else
        {
            objectiveProgress.text = currentAmount.ToString() + "/" + getObjective.targetAmount.ToString();
        }

    }

    /// <summary>
    /// Clamps at zero, so an expired objective never shows negative time. For example, endTime 1000
    /// and RealTime 940 gives 60; RealTime 1010 gives 0.
    /// </summary>
    private void OnTimeValueUpdated()
    {
        if (getObjective.endTime < Singleton<TimeManager>.Instance.RealTime)
        {
            _timeleft = 0;
        }else{
            _timeleft = getObjective.endTime - Singleton<TimeManager>.Instance.RealTime;
        }

        timeleft.text = LanguageManager.GetText("TIMELEFT") + ": <color=#F6194C>" + UITools.FormatTimeSeconds(_timeleft) + "</color>";
    }

    /// <summary>
    /// Unsubscribing here balances OnEnable; leaving a handler attached would keep updating labels
    /// on a disabled panel and add a duplicate on each enable.
    /// </summary>
    void OnDisable()
    {
        showChips.Reset();
        StopCoroutine(AnimateInProgress());
        KillTweens();

        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
        ObjectivesManager.OnObjectiveProgressChanged -= OnObjectiveProgressChanged;
    }

    /// <summary>
    /// Progress uses short formatting only for chip objectives. The reward texts follow the
    /// completed panel's branches but are prefixed with the localized REWARD word. Tickets choose
    /// the singular key for exactly 1 and the plural key for 2 or more, and a ticket amount of 0 or
    /// less matches no branch.
    /// </summary>
    private void SetText()
    {
        if (getObjective.objectiveType == ObjectiveType.WIN_CHIPS)
        {
            objectiveProgress.text = UITools.ShortFormatNumber(getObjective.currentAmount, false, 10000, 3) + "/" + UITools.ShortFormatNumber(getObjective.targetAmount, false, 10000, 3);
        }
        else
        {
            objectiveProgress.text = getObjective.currentAmount.ToString() + "/" + getObjective.targetAmount.ToString();
        }
        
        if (getObjective.rewardType == ShopProductCurrencyType.CHIPS)
        {
            _chipsText.gameObject.SetActive(true);
            _ticketText.gameObject.SetActive(false);
            _chipsText.text =  LanguageManager.GetText("REWARD") + " " + UITools.ShortFormatNumber(getObjective.rewardAmount, true, 1000000000, 3);
            _ticketText.text = string.Empty;
            chipHolder.gameObject.SetActive(true);
            ticketHolder.gameObject.SetActive(false);
            showChips.Show(getObjective.rewardAmount);
        }
        else if (getObjective.rewardType == ShopProductCurrencyType.TICKET && getObjective.rewardAmount == 1)
        {
            _chipsText.gameObject.SetActive(false);
            _ticketText.gameObject.SetActive(true);
            _ticketText.text = LanguageManager.GetText("REWARD") + " " + getObjective.rewardAmount.ToString() + " " + LanguageManager.GetText("TICKET").ToLower();
            _chipsText.text = string.Empty;
            chipHolder.gameObject.SetActive(false);
            ticketHolder.gameObject.SetActive(true);
            showTickets.Show(getObjective.rewardAmount);
            showTickets.Animate(getObjective.rewardAmount, 0);
        }
        else if (getObjective.rewardType == ShopProductCurrencyType.TICKET && getObjective.rewardAmount >= 2)
        {
            _chipsText.gameObject.SetActive(false);
            _ticketText.gameObject.SetActive(true);
            _ticketText.text = LanguageManager.GetText("REWARD") + " " + getObjective.rewardAmount.ToString() + " " + LanguageManager.GetText("TICKETS").ToLower();
            _chipsText.text = string.Empty;
            chipHolder.gameObject.SetActive(false);
            ticketHolder.gameObject.SetActive(true);
            showTickets.Show(getObjective.rewardAmount);
            showTickets.Animate(getObjective.rewardAmount, 0);
        }
        // Runs regardless of which reward branch matched.
        subTitle.text = Singleton<ObjectivesManager>.Instance.GetObjectiveText(getObjective);
    }

    /// <summary>
    /// Stops the intro tweens so none carry over to the next enable; m_chipsOnSide must hold at
    /// least two entries.
    /// </summary>
    private void KillTweens()
    {
        _titles.transform.DOKill();
        objectiveProgress.DOKill();
        timeleft.DOKill();
        _okButton.transform.DOKill();
        rewardHolder.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
    }

    /// <summary>
    /// Reveal steps of 0.1s. Titles start at 0.1s, progress at 0.2s and time left at 0.3s. The
    /// reward and side chips start together at 0.4s with no wait between them, and the OK button
    /// starts at 0.5s.
    /// </summary>
    IEnumerator AnimateInProgress()
    {
        _titles.transform.localScale = Vector3.zero;
        objectiveProgress.transform.localScale = Vector3.zero;
        timeleft.transform.localScale = Vector3.zero;
        _okButton.transform.localScale = Vector3.zero;
        rewardHolder.transform.localScale = Vector3.zero;

        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1700,-1100),0);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1700,-1100),0);

        yield return new WaitForSeconds(0.1f);

        _titles.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        objectiveProgress.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        timeleft.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        rewardHolder.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075,-550),1).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050,-550),1).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.1f);
        _okButton.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Hides the whole objective menu by name rather than just this panel.
    /// </summary>
    public void OnOkClicked()
    {
        MenuManager.Instance.Hide("ObjectiveMenu");
    }
}
