/*
 * Per-seat blackjack player state, seeded from a PlayerInfo's id, chips, name and human flag.
 * Reset clears bets, last action and hands between rounds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BlackjackPlayerInfo
{
	public int PlayerId;
	public long TotalChips;
	public long WonChips;
	public string Name;
	public int SeatIndex;
	public BlackjackAction LastAction;
	public List<BlackjackAction> AvailableActions = new List<BlackjackAction>();
	public long LastBet;
	public long TotalBet;
	public bool IsHuman;

	public List<BlackjackHandInfo> Hands = new List<BlackjackHandInfo>();

	#region Constructors

	public BlackjackPlayerInfo()
	{

	}

	public BlackjackPlayerInfo(PlayerInfo playerInfo)
	{
		PlayerId = playerInfo.PlayerId;
		TotalChips = playerInfo.TotalChips;
		Name = playerInfo.Name;
		IsHuman = playerInfo.IsHuman;
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// TotalChips, WonChips and AvailableActions are left as they are; only the bet totals, last
	/// action and hand list are cleared.
	/// </summary>
	public void Reset()
	{
		TotalBet = 0;
		LastBet = 0;
		LastAction = BlackjackAction.NONE;
		Hands.Clear();
	}

	#endregion
}
