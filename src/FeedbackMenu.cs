/*
 * Menu with title and subtitle Text references and No, Yes and Close click handlers that take no
 * action.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedbackMenu : BaseMenu
{
    public Text titleText;
    public Text subtitleText;
    
    public void NoClicked()
    {

    }

    public void YesClicked()
    {

    }

    public void CloseClicked()
    {

    }
}
