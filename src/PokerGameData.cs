using System;
using System.Collections.Generic;

/// <summary>
/// The state of a poker match: the settings from MatchStartHandler (lower-case fields) and the
/// table the room plays (upper-case fields). Views and bots read it; only the room changes it. The
/// fields are public so the match save keeps the whole table.
/// </summary>
[Serializable]
public class PokerGameData
{
    // Settings
    public int gameId;
    public PokerType pokerType;
    public int playerAmount;
    public int tableSize;
    public long buyinChips;
    public int buyinTickets;
    public long smallBlindAmount;
    public long bigBlindAmount;
    /// <summary>
    /// The blinds rise every this many hands, the small blind by increaseSmallBlindAmount.
    /// </summary>
    public int increaseBlindsInterval;
    public long increaseSmallBlindAmount;
    /// <summary>
    /// Seconds a seat gets for a decision (at speed 1).
    /// </summary>
    public float decisionTimer;

    // Table
    public PokerState pokerState;
    public RoundState RoundState;
    public int RoundNumber;
    public bool blindsIncreased;
    /// <summary>
    /// Seat index of the dealer button.
    /// </summary>
    public int DealerIndex;
    /// <summary>
    /// Seat index of the player whose turn it is (or who acted last).
    /// </summary>
    public int CurrentPlayerIndex;

    /// <summary>
    /// The players seated at this table, in seat order; busted players leave at the next hand.
    /// </summary>
    public List<PokerPlayerInfo> Players = new List<PokerPlayerInfo>();
    /// <summary>
    /// Players seated at this table at the start of the current hand, taken from other tables.
    /// </summary>
    public List<PokerPlayerInfo> AddedPlayers = new List<PokerPlayerInfo>();
    /// <summary>
    /// Players of the tournament who still play at other tables.
    /// </summary>
    public List<PokerPlayerInfo> OtherTablePlayers = new List<PokerPlayerInfo>();
    /// <summary>
    /// Every player of the tournament, busted ones included.
    /// </summary>
    public List<PokerPlayerInfo> TotalPlayers = new List<PokerPlayerInfo>();

    public PokerCardData CardData = new PokerCardData();
    public List<CardInfo> TableCards = new List<CardInfo>();

    public long CurrentTotalChipsInPot;
    /// <summary>
    /// Highest chips put in by one player in this betting round.
    /// </summary>
    public long CurrentRoundHighestBet;
    /// <summary>
    /// Highest chips put in by one player in this hand.
    /// </summary>
    public long CurrentHighestTotalBet;
    /// <summary>
    /// Least chips the player to act must add to bet or raise (the call plus the minimum raise).
    /// </summary>
    public long MinimalBet;
    /// <summary>
    /// Size of the last full bet or raise in this betting round; a raise must be at least this.
    /// </summary>
    public long MinimalRaise;
    public List<PokerPotInfo> CurrentChipsPerPot = new List<PokerPotInfo>();
}
