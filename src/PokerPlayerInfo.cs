using System;
using System.Collections.Generic;

/// <summary>
/// One seat's state in a poker match. The room keeps mutating the same objects (views and bots hold
/// them), and the fields are public so the match save (JsonUtility) keeps them.
/// </summary>
[Serializable]
public class PokerPlayerInfo
{
    public int PlayerId;
    public string Name;
    public bool IsHuman;
    public PlayerTypes PlayerType;
    public int Level;

    public int SeatIndex;
    public long Stack;
    /// <summary>
    /// Finishing place in the tournament; 0 while still playing.
    /// </summary>
    public int Rank;

    public List<CardInfo> HandCards = new List<CardInfo>();
    /// <summary>
    /// Best hand of the hole cards with the table cards dealt so far.
    /// </summary>
    public HandValue HandValue;
    /// <summary>
    /// The evaluated hand at showdown; null when the hand did not reach one.
    /// </summary>
    public PokerHandInfo LastHandResult;

    public List<PokerAction> AvailableActions = new List<PokerAction>();
    public PokerAction LastAction;
    /// <summary>
    /// Chips added by the last action.
    /// </summary>
    public long LastBet;
    /// <summary>
    /// Chips put in during the current betting round.
    /// </summary>
    public long RoundBet;
    /// <summary>
    /// Chips put in during the whole hand.
    /// </summary>
    public long TotalBet;
    public int RoundTimesRaised;
    public int TotalTimesRaised;
    public bool Folded;
    public bool AllIn;

    // Table moods shown by the player panels.
    public bool LowOnChips;
    public bool BigStackBully;
    public int OnFire;

    public PokerPlayerInfo()
    {
    }

    public PokerPlayerInfo(PlayerInfo playerInfo)
    {
        PlayerId = playerInfo.PlayerId;
        Name = playerInfo.Name;
        IsHuman = playerInfo.IsHuman;
        PlayerType = playerInfo.PlayerType;
        Level = playerInfo.Level;
    }
}
