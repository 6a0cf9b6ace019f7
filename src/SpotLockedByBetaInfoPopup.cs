/*
 * Sets the title from the spot id, then opens the base popup.
 */
using UnityEngine;

public class SpotLockedByBetaInfoPopup : InfoPopup
{
    public LanguageText topText;

    public override void Show(Spot spot)
    {
        topText.ShowText(spot.spotId, false);

        base.Show(spot);
    }
}
