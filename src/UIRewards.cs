/*
 * Passes one reward set to the chip, ticket and reputation displays; the optional reputation
 * display uses duration 0, so it shows at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIRewards : MonoBehaviour
{
    public UIChipReward chipReward;
    public UITicketReward ticketReward;
    public UIReputationReward reputationReward;

    public void Show(long chipAmount, int ticketAmount, float reputationAmount)
    {
        chipReward.Show(chipAmount);
        ticketReward.Show(ticketAmount);

        if (reputationReward != null)
            reputationReward.Show(reputationAmount, 0);
    }

    void Animate()
    {

    }
}
