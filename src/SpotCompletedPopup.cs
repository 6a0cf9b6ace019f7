using UnityEngine;
public class SpotCompletedPopup : InfoPopup
{
    public LanguageText topText; // the spot name on top

    public override void Show(Spot spot)
    {
        base.Show(spot);

        // The spot id is used as the localisation key for the title.
        topText.ShowText(spot.spotId, true);
    }
}
