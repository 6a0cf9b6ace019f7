/*
 * Draws objective progress as a row of child images. Children below the current amount get the
 * active colour, and those below the target get the inactive colour. The rest are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class SponsorMenuProgress : MonoBehaviour
{
    public Color activeColor;
    public Color inactiveColor;
   
    public void SetProgress(SponsorDeal sponsorDeal)
    {
        int progressAmount = sponsorDeal.objectiveCurrentAmount;
        int targetAmount = sponsorDeal.objectiveTargetAmount;
        
        for(int i = 0; i < transform.childCount; i++)
        {
            Transform slot = transform.GetChild(i);

            // With 2 done, a target of 5 and 7 children: children 0–1 are active, 2–4 are inactive
            // and 5–6 are hidden.
            if(i < progressAmount)
            {
                slot.gameObject.SetActive(true);
                slot.GetComponent<Image>().color = activeColor;
            }
            else
            {
                if(i < targetAmount)
                {
                    slot.gameObject.SetActive(true);
                    slot.GetComponent<Image>().color = inactiveColor;
                }
                else
                {
                    if(slot.gameObject.activeInHierarchy)
                    {
                        slot.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
