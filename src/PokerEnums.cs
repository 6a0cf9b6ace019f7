/// <summary>
/// A player's betting action. NONE means the player has not acted yet in the current betting round.
/// </summary>
public enum PokerAction
{
    NONE,
    SMALLBLIND,
    BIGBLIND,
    FOLD,
    CHECK,
    CALL,
    BET,
    RAISE,
    ALLIN
}

/// <summary>
/// The tournament variants. PUSH_OR_FOLD allows only all-in or fold with bigger blinds, ROYAL_POKER
/// plays with the cards from ten to ace, SPIN_N_GO draws its prize pool before the start.
/// </summary>
public enum PokerType
{
    TEXAS_HOLDEM,
    PUSH_OR_FOLD,
    ROYAL_POKER,
    SPIN_N_GO
}

/// <summary>
/// The four betting rounds of a hand, in order.
/// </summary>
public enum RoundState
{
    PreFlop,
    Flop,
    Turn,
    River
}

/// <summary>
/// The step the table is in; saved with the game so a resumed match goes on from the same step.
/// </summary>
public enum PokerState
{
    Start,
    NewRound,
    Blinds,
    DealCards,
    Betting,
    DealTableCards,
    Showdown,
    EndGame
}

/// <summary>
/// Hand ranking from the lowest to the highest; the order is the strength (see HandNames).
/// </summary>
public enum HandValue
{
    HIGH_CARD,
    PAIR,
    TWO_PAIR,
    THREE_OF_KIND,
    STRAIGHT,
    FLUSH,
    FULL_HOUSE,
    FOUR_OF_A_KIND,
    STRAIGHT_FLUSH,
    ROYAL_FLUSH
}

/// <summary>
/// Seats per table; the value is the seat count.
/// </summary>
public enum TableSize
{
    FIVE = 5,
    EIGHT = 8
}

public enum PokerNotificationType
{
    SkipRound
}
