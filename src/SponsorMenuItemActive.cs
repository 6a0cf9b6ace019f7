/*
 * One active-sponsor slot, shown in one of three states. An active deal shows its reward,
 * objective, optional progress text and a live countdown. Otherwise the slot shows as empty, or as
 * locked if SponsorManager reports slotIndex as locked. UpdateInfo hides every state view, stops
 * the countdown and rebuilds. The scale-in animation plays only when the slot changes from
 * inactive to active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SponsorMenuItemActive : MonoBehaviour
{
    public SponsorMenuProgress progressBar;
    public Text progressText;
    public SponsorMenuReward reward;
    public Text objectiveText;
    public GameObject itemActive;
    public GameObject itemEmpty;
    public GameObject itemLocked;
    public Text timer;

    public int slotIndex;
    /// <summary>
    /// Records whether the last update showed a deal, so refreshing a slot that is already active
    /// does not replay the bounce.
    /// </summary>
    private bool _isActive;
    private SponsorDeal _sponsorDeal;

    public void UpdateInfo(SponsorDeal sponsorDeal = null)
    {
        _sponsorDeal = sponsorDeal;

        itemActive.SetActive(false);
        itemEmpty.SetActive(false);
        itemLocked.SetActive(false);
        progressBar.gameObject.SetActive(false);
        progressText.gameObject.SetActive(false);

        // Stops the countdown by name, which matches how it is started below; without this line,
        // each update would add another timer chain.
        StopCoroutine("TimerInterval");

        if(sponsorDeal != null)
        {
            itemActive.SetActive(true);
            reward.SetReward(sponsorDeal);

            // A deal whose target is 0 or less shows no counter; a target of 5 with 3 done shows
            // "3/5".
            if(sponsorDeal.objectiveTargetAmount > 0)
            {
                progressText.gameObject.SetActive(true);
                progressText.text = sponsorDeal.objectiveCurrentAmount + "/" + sponsorDeal.objectiveTargetAmount;
            }


            SetObjectiveText();

            Debug.Log("Updating Info and Playing bounce animation");
            StartCoroutine("TimerInterval");
            if(!_isActive)
            {
                _isActive = true;
                StartCoroutine(Animate());
            }

        }
        else
        {
            if(SponsorManager.Instance.IsSlotLocked(slotIndex))
            {
                _isActive = false;
                itemLocked.SetActive(true);
            }
            else
            {
                _isActive = false;
                itemEmpty.SetActive(true);
            }
        }
    }
   
    void SetObjectiveText()
    {
        objectiveText.text = SponsorManager.Instance.GetObjectiveText(_sponsorDeal);
    }

    IEnumerator Animate()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Reschedules itself every second by name, so StopCoroutine("TimerInterval") ends the chain.
    /// </summary>
    IEnumerator TimerInterval()
    {
        if(!gameObject.activeSelf)
        {
            yield return null;
        }

        SetTimeLeft();
        yield return new WaitForSeconds(1f);
        StartCoroutine("TimerInterval");
    }

    void SetTimeLeft()
    {
        if(_sponsorDeal == null)
        {
            return;
        }

        // Remaining seconds are clamped at zero: an expiry of 1000 with a real time of 1010 shows
        // 0 instead of -10.
        int time = _sponsorDeal.CalculatedExpireTime - TimeManager.Instance.RealTime;
        if(time <= 0)
        {
            time = 0;
        }
        timer.text = UITools.FormatTimeSeconds(time);
    }
    
    #region PUBLIC

    public SponsorDeal SponsorDeal
    {
        get
        {
            return _sponsorDeal;
        }
    }

    public void RemoveOnClick()
    {
        MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.REMOVE_SPONSOR, _sponsorDeal);
    }

    #endregion

}
