using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fold button, shown only when fold is among the allowed actions.
/// </summary>
public class FoldButton : MonoBehaviour
{
    public UserCards userCards;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    //
    // button action pressed.
    // chekc is possible that server logic won't allow that, but the button press is not
    // disabled to allow a more fluid animation
    //
    public void ButtonClicked()
    {
        // The fold decision is sent without waiting for the server, so the card animation starts
        // at once.
        PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.FOLD, 0);
        userCards.FoldCards(true);
    }

    /// <summary>
    /// A gesture fold only hides the closed cards, because the drag has already animated them.
    /// </summary>
    public void GestureFold()
    {
        PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.FOLD, 0);
        userCards.HideClosedCards();
    }

    /// <summary>
    /// The button is shown only if FOLD is in the list. An empty list hides it.
    /// </summary>
    public void ActivateButton(List<PokerAction> actions)
    {
        var activate = false;
        int count = actions.Count;
        for (int i = 0; i < count; i++)
        {
            PokerAction action = actions[i];
            if (action == PokerAction.FOLD)
            {
                activate = true;
                break;
            }
        }

        this.gameObject.SetActive(activate);
    }
}
