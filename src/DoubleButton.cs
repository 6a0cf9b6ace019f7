/*
 * Shows the double button only when DOUBLE is among the offered actions, and stores the game data
 * it receives. A click sends DOUBLE when the player's chips cover the current hand's bet;
 * otherwise it opens the not-enough-chips menu. ActivateButton must run before ButtonClicked,
 * because the click reads the stored data.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoubleButton : MonoBehaviour 
{    
    private BlackjackGameData currentGameData;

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
        if(CheckEnoughChips(PlayerManager.Instance.UserChips, currentGameData.Players[0].Hands[currentGameData.CurrentHandTurn].Bet))
            BlackjackEventHandler.BlackjackPlayerAction(PlayerManager.Instance.UserInfo.PlayerId, BlackjackAction.DOUBLE);
        else
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK);
    }

    public void ActivateButton(List<BlackjackAction> actions, BlackjackGameData gameData)
    {
        currentGameData = gameData;

        bool setActive = false;
        for(int i = 0, count = actions.Count; i < count; i++)
        {
            if(actions[i] == BlackjackAction.DOUBLE)
                setActive = true;
        }

        gameObject.SetActive(setActive);
    }

    /// <summary>
    /// Equal amounts pass: 100 chips against a bet of 100 returns true.
    /// </summary>
    private bool CheckEnoughChips(long userChips, long minChips)
    {
        if (userChips >= minChips)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
