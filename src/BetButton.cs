/*
 * Shows or hides the bet/raise button for the current turn, picking which label child is visible
 * from the offered actions. A click sends a BET decision with the chip amount held by the linked
 * DecisionInterface. ActivateButton sets the label that ShowAllIn later hides and restores, so it
 * should run before ShowAllIn.
 */
using System.Collections.Generic;
using UnityEngine;

public class BetButton : MonoBehaviour
{
    public GameObject betText;
    public GameObject raiseText;
    public GameObject allinText;
    public GameObject confirmText;
    public DecisionInterface decisionInterface;

    /// <summary>
    /// Label picked by the last ActivateButton (bet or raise); ShowAllIn swaps it with the all-in
    /// label, and it stays null until a BET or RAISE has been offered.
    /// </summary>
    private GameObject activeText;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void ButtonClicked()
    {
        // BET is sent even while the raise label is showing; the amount is whatever
        // decisionInterface.chipBet holds at click time.
        PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.BET, decisionInterface.chipBet);
    }

    public void ShowAllIn(bool show)
    {
        if (show)
        {
            if(activeText != null)
            activeText.SetActive(false);
            allinText.SetActive(true);
        }
        else
        {
            if(activeText != null)
            activeText.SetActive(true);
            allinText.SetActive(false);
        }
    }

    public void ActivateButton(List<PokerAction> actions)
    {
        confirmText.SetActive(false);
        bool btnAct = false;
        int lenActions = actions.Count;

        // The first BET or RAISE in the list decides the label, and break stops a later entry from
        // overriding it.
        for (int i = 0; i < lenActions; i++)
        {
            if (PokerAction.BET == actions[i])
            {
                btnAct = true;
                betText.SetActive(true);
                allinText.SetActive(false);
                raiseText.SetActive(false);
                decisionInterface.raiseStack.SetActive(true);
                activeText = betText;
                break;
            }
            else if(PokerAction.RAISE == actions[i])
            {
                btnAct = true;
                raiseText.SetActive(true);
                betText.SetActive(false);
                allinText.SetActive(false);
                decisionInterface.raiseStack.SetActive(true);
                activeText = raiseText;
                break;
            }
        }

        gameObject.SetActive(btnAct);
        decisionInterface.raiseStack.SetActive(btnAct);
    }

}
