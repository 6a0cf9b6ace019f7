/*
 * Shows a deal's reward as text from SponsorManager plus either chip stacks or ticket images,
 * depending on the reward type. Both image holders are hidden first, so a reused widget never
 * shows the previous type. Any other reward type shows the text alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class SponsorMenuReward : MonoBehaviour
{
    public TicketRewardImages ticketHolder;
    public ChipRewardImages chipStackHolder;
    public Text rewardText;
    
    public void SetReward(SponsorDeal sponsorDeal)
    {
        ShowRewardImages(sponsorDeal);
        ShowRewardText(sponsorDeal);
    }

    void ShowRewardText(SponsorDeal sponsorDeal)
    {
        rewardText.text = SponsorManager.Instance.GetRewardText(sponsorDeal);
    }

    void ShowRewardImages(SponsorDeal sponsorDeal)
    {
        ticketHolder.gameObject.SetActive(false);
        chipStackHolder.gameObject.SetActive(false);

        switch(sponsorDeal.rewardType)
        {
            case SponsorRewardType.CHIPS:
                chipStackHolder.gameObject.SetActive(true);
                // Clears the holder before showing, so stacks from an earlier deal do not remain.
                chipStackHolder.Reset();
                chipStackHolder.Show((long)sponsorDeal.CalculatedRewardAmount);
            break;
            
            case SponsorRewardType.TICKETS:
                ticketHolder.gameObject.SetActive(true);
                ticketHolder.Show(sponsorDeal.CalculatedRewardAmount);
            break;
        }
    }
}
