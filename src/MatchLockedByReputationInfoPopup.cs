using UnityEngine;
using UnityEngine.UI;

public class MatchLockedByReputationInfoPopup : InfoPopup
{
    public Text areasToCompleteText; // will show what areas you still need to win before the spot becomes permanently unlocked

    public override void Show(Spot spot)
    {
        base.Show(spot);

        string areasString = string.Empty;

        // The text is always cleared to empty here.
        areasToCompleteText.text = areasString;
    }
}
