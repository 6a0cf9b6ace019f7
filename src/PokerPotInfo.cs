using System;
using System.Collections.Generic;

/// <summary>
/// One pot of a hand: the main pot first, then the side pots made by all-ins. Only the players in
/// PlayerIds can win it; Winners are filled at the showdown (more than one on a split).
/// </summary>
[Serializable]
public class PokerPotInfo
{
    public long Amount;
    public List<int> PlayerIds = new List<int>();
    public List<PokerPotWinner> Winners = new List<PokerPotWinner>();
}

/// <summary>
/// A winner of a pot and the chips they took from it.
/// </summary>
[Serializable]
public class PokerPotWinner
{
    public PokerPlayerInfo PlayerInfo;
    public long ChipsWon;
}
