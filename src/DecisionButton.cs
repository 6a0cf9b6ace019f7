/*
 * A single decision button labelled btnName. OnClick maps an action string either to a
 * PokerDecision for the local player or to a chip preset on DecisionGestures. Bet and raise take
 * two clicks: while no bet is selected, the first click switches the label to "Confirm" and calls
 * BetButtonClicked, and the second sends the chosen chipBet. Start looks up newBetBar by object
 * name, so OnClick relies on that object existing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecisionButton : MonoBehaviour {

	public string btnName;
	public Slider betBar;
	public DecisionGestures newBetBar;
	private PokerPlayerInfo _playerInfo;
	private Text _smallBet;
	private Text _mediumBet;
	private Text _allInBet;
	private long _highestBet;
	private long _betValue;

	public DecisionButtonPanel buttonPanel;

	// Use this for initialization
	void Start () {
		newBetBar = GameObject.Find("DecisionGestures").GetComponent<DecisionGestures>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnEnable()
	{
		GetComponentInChildren<Text>().text = btnName;
	}

	/// <summary>
	/// The slider runs from the highest bet up to the player's stack and starts at the minimum.
	/// </summary>
	public void SetPlayerInfo(PokerPlayerInfo info, long highestBet = 0)
	{
		_playerInfo = info;
		_highestBet = highestBet;

		betBar.minValue = _highestBet;
		betBar.maxValue = _playerInfo.Stack;
		betBar.value = betBar.minValue;
	}
	
	public void OnClick(string action)
	{
		// Sent decisions close and reset the gesture bar; preset buttons and the first bet/raise
		// click keep it open.
		bool closeGeasture = true;
		int player = PlayerManager.Instance.UserInfo.PlayerId;
		switch(action)
		{
		case "fold":
			PokerEventHandler.PokerDecision(player, PokerAction.FOLD, 0);
			break;
		case "check":
			PokerEventHandler.PokerDecision(player, PokerAction.CHECK, 0);
			break;
		case "call":
			// Fold, check, call and all-in send amount 0.
			PokerEventHandler.PokerDecision(player, PokerAction.CALL, 0);
			break;
        case "allin":
			PokerEventHandler.PokerDecision(player, PokerAction.ALLIN, 0);
            break;
        case "bet":
			if (newBetBar.selectedBet)
				PokerEventHandler.PokerDecision (player, PokerAction.BET, newBetBar.chipBet);
			else
			{
				SelectedBet ();
				newBetBar.BetButtonClicked();
				closeGeasture = false;
			}
            break;
        case "raise":
            if (newBetBar.selectedBet)
                PokerEventHandler.PokerDecision(player, PokerAction.RAISE, newBetBar.chipBet);
            else
			{
				SelectedBet ();
				newBetBar.BetButtonClicked();
				closeGeasture = false;
			}
            break;
        case "pot":
            // Pot is capped at the stack, e.g. pot 1200 with stack 800 sets 800; halfpot is not
            // capped, and potallin uses the whole stack.
            newBetBar.SetChipBet(buttonPanel.totalChipsPot > buttonPanel.pokerPlayer.Stack ? buttonPanel.pokerPlayer.Stack : buttonPanel.totalChipsPot);
			closeGeasture = false;
            break;
        case "halfpot":
            newBetBar.SetChipBet(buttonPanel.totalChipsPot/2);
			closeGeasture = false;
            break;
        case "potallin":
			newBetBar.SetChipBet(buttonPanel.pokerPlayer.Stack);
			closeGeasture = false;
            break;
        }

		if (closeGeasture)
		{
            newBetBar.Show(false);
            newBetBar.Reset();
		}
	}

    /// <summary>
    /// DeselectedBet restores the label, as does OnEnable.
    /// </summary>
    public void SelectedBet()
    {
        GetComponentInChildren<Text>().text = "Confirm";
    }

    public void DeselectedBet()
    {
        GetComponentInChildren<Text>().text = btnName;
    }

}
