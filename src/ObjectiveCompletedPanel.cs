/*
 * Shows the reward for a completed objective and lets the player claim it. On enable it re-arms
 * the claim button, reads the active objective from ObjectivesManager, fills the reward texts and
 * images, starts a staggered intro animation and plays a sound. A claim click disables the button
 * and asks the manager for the claimed objective. If one comes back, it credits its chips or
 * tickets to PlayerManager with a particle burst and a source event, then waits one second before
 * calling the objective menu's GetCurrentState. Disabling resets the chip images and kills the
 * tweens on the animated elements.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveCompletedPanel : MonoBehaviour
{
    [SerializeField]
    private Text subTitle;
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
    private ObjectiveMenu _objectiveMenu;

    [SerializeField]
    private GameObject _titles;
    [SerializeField]
    private Text _wellDoneText;
    [SerializeField]
    private Text _claimText;
    [SerializeField]
    private Button _claimButton;

    [SerializeField]
    private Image[] _rays;

    [SerializeField]
    private RectTransform[] m_chipsOnSide;

    /// <summary>
    /// Active objective, captured on each enable; SetText reads its reward type, amount and
    /// subtitle from it, so it must be assigned before SetText runs.
    /// </summary>
    private ObjectiveData getObjective;

    void OnEnable()
    {
        // Re-arms the button because OnClaimClicked disables it; without this, a panel shown again
        // after a claim would keep a dead claim button.
        _claimButton.interactable = true;
        _claimButton.image.color = new Vector4(255f,255f,255f,1);

        getObjective = Singleton<ObjectivesManager>.Instance.GetActiveObjective();
        SetText();
        // Started after SetText, so the reward holder already has its content when it scales in.
        StartCoroutine(AnimateCompleted());
        SoundManager.Instance.PlaySound("SponsorshipReward");
    }

    void OnDisable()
    {
        showChips.Reset();
        StopCoroutine(AnimateCompleted());
        StopCoroutine(DelayContinue());
        KillTweens();
    }

    /// <summary>
    /// Picks a branch by reward type. Chips show a short-formatted amount. Tickets split on amount
    /// to choose the singular or plural localized key, lowercased, so 1 gives "1 ticket" and 3
    /// gives "3 tickets". A ticket reward of 0 or less matches no branch, so the texts and holders
    /// keep whatever state they had before.
    /// </summary>
    private void SetText()
    {
        if (getObjective.rewardType == ShopProductCurrencyType.CHIPS)
        {
            _chipsText.gameObject.SetActive(true);
            _ticketText.gameObject.SetActive(false);
            _chipsText.text = UITools.ShortFormatNumber(getObjective.rewardAmount, true, 1000000000, 3);
            _ticketText.text = string.Empty;
            chipHolder.gameObject.SetActive(true);
            ticketHolder.gameObject.SetActive(false);
            showChips.Show(getObjective.rewardAmount);
        }
        else if (getObjective.rewardType == ShopProductCurrencyType.TICKET && getObjective.rewardAmount == 1)
        {
            _chipsText.gameObject.SetActive(false);
            _ticketText.gameObject.SetActive(true);
            _ticketText.text = getObjective.rewardAmount.ToString() + " " + LanguageManager.GetText("TICKET").ToLower();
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
            _ticketText.text = getObjective.rewardAmount.ToString() + " " + LanguageManager.GetText("TICKETS").ToLower();
            _chipsText.text = string.Empty;
            chipHolder.gameObject.SetActive(false);
            ticketHolder.gameObject.SetActive(true);
            showTickets.Show(getObjective.rewardAmount);
            showTickets.Animate(getObjective.rewardAmount, 0);
        }
        // Set after the branches, so the subtitle updates even when no reward branch matched.
        subTitle.text = Singleton<ObjectivesManager>.Instance.GetObjectiveText(getObjective);
    }

    /// <summary>
    /// Stops the tweens started by AnimateCompleted, so nothing keeps running or lands halfway on
    /// the next enable; the ray rotations loop forever until killed. Indexing [0] and [1] requires
    /// both arrays to hold at least two entries.
    /// </summary>
    private void KillTweens()
    {
        _titles.transform.DOKill();
        _wellDoneText.DOKill();
        _claimText.DOKill();
        _claimButton.transform.DOKill();
        _rays[0].DOKill();
        _rays[1].DOKill();
        _rays[0].transform.DOKill();
        _rays[1].transform.DOKill();
        rewardHolder.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
    }

    /// <summary>
    /// Waits one second after a successful claim before handing control back to the objective menu.
    /// </summary>
    private IEnumerator DelayContinue()
    {
        yield return new WaitForSeconds(1);
        _objectiveMenu.GetCurrentState();
    }

    IEnumerator AnimateCompleted()
    {
        // Resets every element to its start pose before the reveal: zero scale, rays fully
        // transparent, and side chips off-screen at (-1700,-1100) and (1700,-1100). The
        // zero-duration DOFade and DOAnchorPos calls apply these values at once.
        _titles.transform.localScale = Vector3.zero;
        _wellDoneText.transform.localScale = Vector3.zero;
        _claimText.transform.localScale = Vector3.zero;
        _claimButton.transform.localScale = Vector3.zero;
        rewardHolder.transform.localScale = Vector3.zero;

        _rays[0].DOFade(0,0);
        _rays[1].DOFade(0,0);

        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1700,-1100),0);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1700,-1100),0);

        // The rays spin in opposite directions, one full turn per 35 seconds, looping endlessly
        // (-1) at a linear ease; FastBeyond360 makes a target of 360 a full turn rather than no
        // rotation.
        _rays[0].transform.DORotate(new Vector3(0,0,360), 35, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
        _rays[1].transform.DORotate(new Vector3(0,0,-360), 35, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);

        // Staggered reveal, each step 0.1s after the last, with 0.5s OutBack scale-ins. Titles
        // start at 0.1s, the well-done text at 0.2s, the claim text at 0.3s and the reward at
        // 0.4s. The rays fade to half alpha and the chips slide in at 0.5s, and the claim button
        // starts at 0.6s.
        yield return new WaitForSeconds(0.1f);

        _titles.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        _wellDoneText.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        _claimText.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        rewardHolder.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);

        _rays[0].DOFade(0.5f,0.5f);
        _rays[1].DOFade(0.5f,0.5f);

        // Chips glide over 1s with OutExpo to (-1075,-550) and (1050,-550); the x offsets are not
        // mirrored.
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075,-550),1).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050,-550),1).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.1f);
        _claimButton.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
    }
    public void OnClaimClicked()
    {
        // Disabled first so repeated clicks during the one-second delay cannot credit the reward
        // again; the alpha drops to 0.9 as a visual cue.
        _claimButton.interactable = false;
        _claimButton.image.color = new Vector4(255f,255f,255f,0.9f);
        ObjectiveData objective = Singleton<ObjectivesManager>.Instance.ObjectiveRewardClaimed();

        // A null result means nothing is credited, no event fires and the menu is not advanced,
        // leaving the button disabled.
        if (objective != null)
        {
            if (objective.rewardType == ShopProductCurrencyType.CHIPS)
            {
                // Particles start at (0,-150) toward the chips target, the amount is added to the
                // player's balance, and the event records COMPLETED_OBJECTIVE as the source.
                MenuParticleManager.Instance.SpawnParticles(new Vector2(0,-150),ParticleTarget.Chips,objective.rewardAmount,0.5f);
                PlayerManager.Instance.UserChips += objective.rewardAmount;
                GameEvents.Source(SourceType.COMPLETED_OBJECTIVE, ShopProductCurrencyType.CHIPS, objective.rewardAmount);
            }

            else if (objective.rewardType == ShopProductCurrencyType.TICKET)
            {
                MenuParticleManager.Instance.SpawnParticles(new Vector2(0,-150),ParticleTarget.Tickets,objective.rewardAmount,0.5f);
                PlayerManager.Instance.UserTickets += objective.rewardAmount;
                GameEvents.Source(SourceType.COMPLETED_OBJECTIVE, ShopProductCurrencyType.TICKET, objective.rewardAmount);
            }

            Singleton<ObjectivesManager>.Instance.ObjectiveRewardClaimed();
            // The menu advances only after the one-second delay, not immediately.
            StartCoroutine(DelayContinue());
        }
    }
}
