/*
 * Shows a single call/check/all-in button for the turn, with the label of the first of those
 * actions found in the offered list. A click always sends CALL with the amount saved at
 * activation.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckButton : MonoBehaviour
{
    public GameObject checkText;
    public GameObject callText;
    public GameObject allinText;

    private long _callAmount;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ButtonClicked()
    {
        // CALL is sent whichever label is showing; only the saved amount differs between the
        // cases.
        PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.CALL, _callAmount);
    }

    public void ActivateButton(List<PokerAction> actions, long callAmount)
    {
        bool btnAct = false;
        int lenActions = actions.Count;
        // The first CALL, CHECK or ALLIN in the list decides the label, and later entries are
        // ignored.
        for (int i = 0; i < lenActions; i++)
        {
            if (PokerAction.CALL == actions[i])
            {
                btnAct = true;
                callText.SetActive(true);
                checkText.SetActive(false);
                allinText.SetActive(false);
                // Each of call, check and all-in updates the amount to this turn's value.
                _callAmount = callAmount;
                break;
            }
            else if (PokerAction.CHECK == actions[i])
            {
                btnAct = true;
                gameObject.SetActive(true);
                callText.SetActive(false);
                checkText.SetActive(true);
                allinText.SetActive(false);
                _callAmount = callAmount;
                break;
            }
            else if (PokerAction.ALLIN == actions[i])
            {
                btnAct = true;
                gameObject.SetActive(true);
                checkText.SetActive(false);
                callText.SetActive(false);
                allinText.SetActive(true);
                _callAmount = callAmount;
                break;
            }
        }

        // Hidden when none of the three is offered; _callAmount then keeps its earlier value.
        gameObject.SetActive(btnAct);
    }
}
