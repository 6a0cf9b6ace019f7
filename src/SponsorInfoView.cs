/*
 * Fills one sponsor deal's row in the UI. Setup first hides the activate button, the locked button
 * and the active label. It then shows the active label for an active deal, or the activate button
 * otherwise, and writes the reward and objective text. For an active deal it also shows progress
 * and a countdown, which the OnInterval coroutine refreshes about once a second by starting itself
 * again after each wait. PressedActivate only calls SponsorManager, so the row is redrawn only by
 * another Setup call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SponsorInfoView : MonoBehaviour
{
    public Image Icon;
    public Text earnings;
    public Text mission;
    public Text progress;
    public Text timeleft;
    public Text ActiveLabel;
    public Transform ButtonActivate;
    public Transform ButtonLocked;

    public SponsorDeal sponsorDeal;

    /// <summary>
    /// Must run before anything else uses this view, because ShowInfo and the countdown read
    /// sponsorDeal, which stays unset until here. reset runs first so a reused row does not keep a
    /// label or button from its previous deal.
    /// </summary>
    public void Setup(SponsorDeal _info)
    {
        reset ();

        sponsorDeal = _info;
        if (sponsorDeal.state == SponsorState.ACTIVE)
        {
            ActiveLabel.gameObject.SetActive (true);
        }
        else
        {
            ButtonActivate.gameObject.SetActive (true);
        }

        ShowInfo();
    }

    void ShowInfo()
    {
        earnings.text = "REWARD: " + sponsorDeal.CalculatedRewardAmount + " " + sponsorDeal.rewardType;
        mission.text = "OBJECTIVE: " + sponsorDeal.objectiveType + " " + sponsorDeal.objectiveTargetAmount + "x";

        if (sponsorDeal.state == SponsorState.ACTIVE)
        {
            progress.gameObject.SetActive (true);
            progress.text = "PROGRESS: " + sponsorDeal.objectiveCurrentAmount + "/" + sponsorDeal.objectiveTargetAmount;
            timeleft.gameObject.SetActive (true);
            StartCoroutine ("OnInterval");
        }
        else
        {
            progress.gameObject.SetActive (false);
            timeleft.gameObject.SetActive (false);
        }
    }



    /// <summary>
    /// Started by name so that StartCoroutine(string) can find it. Each pass writes the time left,
    /// waits one second, then starts a fresh copy of itself, so the refresh continues until Unity
    /// stops this object's coroutines.
    /// </summary>
    IEnumerator OnInterval()
    {
        if (!gameObject.activeInHierarchy)
        {
            yield return null;
        }
        SetTimeLeft ();
        yield return new WaitForSeconds (1);
        StartCoroutine ("OnInterval");
    }

    private void SetTimeLeft()
    {
        // Despite its name, this holds the time remaining: an expiry of 1000 and a real time of
        // 940 give 60. Once past expiry, the negative result is clamped to 0 so the text never
        // shows a negative time.
        int timeElapsed = sponsorDeal.CalculatedExpireTime - TimeManager.Instance.RealTime;
        if (timeElapsed <= 0)
        {
            timeElapsed = 0;
        }

        timeleft.text = "TIMELEFT: " + Utils.GetTimeString(timeElapsed);
    }

    void reset()
    {
        ButtonActivate.gameObject.SetActive (false);
        ButtonLocked.gameObject.SetActive (false);
        ActiveLabel.gameObject.SetActive (false);
    }

    /// <summary>
    /// Ignored for a deal that is already active; otherwise SponsorManager.SetState moves the deal
    /// into the first free unlocked slot.
    /// </summary>
    public void PressedActivate()
    {
        if (sponsorDeal.state != SponsorState.ACTIVE)
        {
            SponsorManager.Instance.SetState(sponsorDeal, SponsorState.ACTIVE);
           
        }
    }

  

}
