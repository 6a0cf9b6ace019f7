/*
 * Shows the stand button only when STAND is among the offered actions. A click sends STAND for the
 * current player.
 */
using System.Collections.Generic;
using UnityEngine;

public class StandButton : MonoBehaviour 
{	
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
        BlackjackEventHandler.BlackjackPlayerAction(PlayerManager.Instance.UserInfo.PlayerId, BlackjackAction.STAND);
    }

    /// <summary>
    /// A list without STAND, including an empty list, hides the button.
    /// </summary>
    public void ActivateButton(List<BlackjackAction> actions)
    {
        bool setActive = false;
        for (int i = 0, count = actions.Count; i < count; i++)
        {
            if (actions[i] == BlackjackAction.STAND)
                setActive = true;
        }

        gameObject.SetActive(setActive);
    }
}
