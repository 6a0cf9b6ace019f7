/*
 * Shows a ticket reward with its images and a localized count label, or deactivates the whole
 * object when the amount is zero or negative.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITicketReward : MonoBehaviour
{
    public TicketRewardImages images;

    public Text value;

    public void Show(int amount)
    {
        if (amount > 0)
        {
            gameObject.SetActive(true);
            images.Show(amount);

            // A count of exactly one uses the singular TICKET key.
            if (amount == 1)
                value.text = amount.ToString() + " " + LanguageManager.GetText("TICKET");
            else
                value.text = amount.ToString() + " " + LanguageManager.GetText("TICKETS");
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
