/*
 * Row for one sponsor offer, showing the reward, the objective and how long the deal would run
 * once accepted. Clicking it activates the deal if SponsorManager reports a free slot; otherwise
 * it shows a localized "no slots" message.
 */
using UnityEngine;
using UnityEngine.UI;

public class SponsorMenuItemsOffered : MonoBehaviour
{
    public SponsorMenuReward reward;
    public Text objectiveText;
    public Text timeText;

    public SponsorDeal _sponsorDeal;

    public void UpdateInfo(SponsorDeal sponsorDeal)
    {
        _sponsorDeal = sponsorDeal;
        reward.SetReward(sponsorDeal);
        SetObjectiveText();
        // The duration is scaled by the manager's multiplier and truncated to whole seconds, so
        // 3600 × 1.5 gives 5400.
        int duration = (int)(sponsorDeal.expireDurationActive * SponsorManager.Instance.SponsorDurationMultiplier);
        timeText.text = UITools.FormatTimeSeconds(duration);
    }

    #region PUBLIC

    public SponsorDeal SponsorDeal
    {
        get
        {
            return _sponsorDeal;
        }
    }

    #endregion

    void SetObjectiveText()
    {
        objectiveText.text = SponsorManager.Instance.GetObjectiveText(_sponsorDeal);
    }

    public void Click()
    {
        // A count of zero or below counts as no free slot, and the deal stays offered.
        if(SponsorManager.Instance.GetEmptySlotAmount() <= 0)
        {
            MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("SPONSORS_NO_SLOTS_AVAILABLE_TITLE").ToUpper(), LanguageManager.GetText("SPONSORS_NO_SLOTS_AVAILABLE_MESSAGE"));
        }
        else
        {
            SponsorManager.Instance.SetState(_sponsorDeal, SponsorState.ACTIVE);
        }
    }
}
