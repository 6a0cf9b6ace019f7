/*
 * Shows a failed objective's final progress and either offers a new objective or reports that none
 * are left. On enable it reads the active objective, fills the texts, and asks ObjectivesManager
 * whether new objectives exist. That answer chooses between the continue button and card deck, or
 * the OK button and used-objectives notice, and the same choice is passed to AnimateFailed so only
 * the matching elements animate in. Continue records the failure with the manager and calls the
 * objective menu's GetCurrentState.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveFailedPanel : MonoBehaviour
{
    [SerializeField]
    private Text subTitle;
    [SerializeField]
    private Text objectiveProgress;
    [SerializeField]
    private Text timeleft;
    [SerializeField]
    private ObjectiveMenu _objectiveMenu;

    [SerializeField]
    private GameObject _titles;
    [SerializeField]
    private Text _newObjectiveText;
    [SerializeField]
    private Button _continueButton;

    [SerializeField]
    private RectTransform[] m_chipsOnSide;

    [SerializeField]
    private RectTransform _cardDeck;

    [SerializeField]
    private Button _okButton;

    [SerializeField]
    private GameObject _usedObjectives;

    private ObjectiveData getObjective;

    /// <summary>
    /// Time left shown on the panel; it is only ever set to 0 here.
    /// </summary>
    private int _timeleft;

    void OnEnable()
    {
        getObjective = Singleton<ObjectivesManager>.Instance.GetActiveObjective();
        SetText();
        CheckForObjectives();
    }
    
    void OnDisable()
    {
        StopCoroutine(AnimateFailed());
        KillTweens();
    }

    private void SetText()
    {
        // Not computed from the objective's end time, so the label always shows zero time in red
        // (#F6194C).
        _timeleft = 0;
        timeleft.text = LanguageManager.GetText("TIMELEFT") + ": <color=#F6194C>" + UITools.FormatTimeSeconds(_timeleft) + "</color>";
        // Plain integers, so current 3 of target 5 reads "3/5", with no short formatting even for
        // large amounts.
        objectiveProgress.text = getObjective.currentAmount.ToString() + "/" + getObjective.targetAmount.ToString();
        subTitle.text = Singleton<ObjectivesManager>.Instance.GetObjectiveText(getObjective);
    }

    private void CheckForObjectives()
    {
        // Without new objectives, the deck, continue button and new-objective text are hidden in
        // favour of the OK button and used-objectives notice; otherwise the reverse.
        if (!Singleton<ObjectivesManager>.Instance.AreThereNewObjectives())
        {
            _newObjectiveText.gameObject.SetActive(false);
            _cardDeck.gameObject.SetActive(false);
            _continueButton.gameObject.SetActive(false);
            _okButton.gameObject.SetActive(true);
            _usedObjectives.SetActive(true);
            // Passing true makes the animation reveal the used-objectives notice and OK button
            // instead of the new-objective text, continue button and deck.
            StartCoroutine(AnimateFailed(true));
        }
        else
        {
            _newObjectiveText.gameObject.SetActive(true);
            _cardDeck.gameObject.SetActive(true);
            _continueButton.gameObject.SetActive(true);
            _okButton.gameObject.SetActive(false);
            _usedObjectives.SetActive(false);
            StartCoroutine(AnimateFailed());
        }
    }

    /// <summary>
    /// Stops tweens on the animated elements so none carry over to the next enable; m_chipsOnSide
    /// must hold at least two entries.
    /// </summary>
    private void KillTweens()
    {
        _titles.transform.DOKill();
        objectiveProgress.DOKill();
        timeleft.DOKill();
        _newObjectiveText.DOKill();
        _continueButton.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        _cardDeck.DOKill();
        _usedObjectives.transform.DOKill();
        _okButton.DOKill();
    }

    /// <summary>
    /// Timeline in 0.1s steps. Titles start at 0.1s, progress at 0.2s and time left at 0.3s. At
    /// 0.4s comes either the used-objectives notice (0.75s) or the new-objective text, the chips
    /// slide in at 0.5s, and at 0.6s comes either the OK button or the continue button with the
    /// deck.
    /// </summary>
    IEnumerator AnimateFailed(bool outOfObjectives = false)
    {
        _titles.transform.localScale = Vector3.zero;
        objectiveProgress.transform.localScale = Vector3.zero;
        timeleft.transform.localScale = Vector3.zero;
        _newObjectiveText.transform.localScale = Vector3.zero;
        _continueButton.transform.localScale = Vector3.zero;

        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1700,-1100),0);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1700,-1100),0);

        // The deck starts at y -250 and later rises to y 25 over 0.5s, only when new objectives
        // exist.
        _cardDeck.DOAnchorPos(new Vector2(17,-250),0);

        _usedObjectives.transform.localScale = Vector3.zero;
        _okButton.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(0.1f);

        _titles.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        objectiveProgress.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        timeleft.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);

        if(outOfObjectives)
            _usedObjectives.transform.DOScale(1,0.75f).SetEase(Ease.OutBack);
        else
            _newObjectiveText.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075,-550),1).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050,-550),1).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.1f);

        if(outOfObjectives)
            _okButton.transform.DOScale(1,0.75f).SetEase(Ease.OutBack);
        else
        {
            _continueButton.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
            _cardDeck.DOAnchorPos(new Vector2(17,25),0.5f).SetEase(Ease.OutExpo);
        }
    }

    /// <summary>
    /// Reached from the continue button, which CheckForObjectives shows only when new objectives
    /// exist; the failure is recorded with the manager before the menu's GetCurrentState is called.
    /// </summary>
    public void OnContinueClicked()
    {
        Singleton<ObjectivesManager>.Instance.ObjectiveFailed();
        _objectiveMenu.GetCurrentState();
    }
}
