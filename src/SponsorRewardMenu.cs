/*
 * Menu that runs the base show and then only logs the SponsorDeal it expects at args[0].
 */
using UnityEngine;
using UnityEngine.UI;

public class SponsorRewardMenu : BaseMenu
{
    public override void Show(params object[] args)
    {
        base.Show(args);
        SponsorDeal sponsorDeal = (SponsorDeal)args[0];

        Debug.Log("SponsorCompletedMenu sponsorDeal " + sponsorDeal);
    }
}
