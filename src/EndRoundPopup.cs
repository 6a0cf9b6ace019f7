/*
 * End-of-round popup: Show only activates it and ignores args; OK hides it, then exits the current
 * match.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndRoundPopup : BaseMenu
{
    public Text title;
    public Text subTitle;

    public override void Show( params System.Object[] args )
    {
        gameObject.SetActive( true );
    }

    public void OkClicked()
    {
        Hide();

        MatchManager.Instance.ExitMatch();
    }
}
