/// <summary>
/// States of BlackjackEngine's round loop, in the order a round runs through them. Saved as an int
/// with every state change, so a value's position must not change.
/// </summary>
public enum BlackjackState
{
    StartEngine,
    AddPlayers,
    NewRound,
    Betting,
    DealCards,
    PlayHands,
    PlayDealerHand,
    EndRound,
    EndGame,
    StopEngine,
    Bankrupt
}

/// <summary>
/// What a hand did last; NONE until the hand's first decision, which is what allows double and
/// split.
/// </summary>
public enum BlackjackAction
{
    NONE,
    HIT,
    STAND,
    DOUBLE,
    SPLIT
}

/// <summary>
/// Outcome of one hand against the dealer. LOST is the default, so a hand that never gets a result
/// pays nothing.
/// </summary>
public enum BlackjackResult
{
    LOST,
    WON,
    PUSH
}

/// <summary>
/// Suit numbers as stored in CardInfo.Suit (the order of BlackjackCardData.CardSuit); only the two
/// the card image tests are named.
/// </summary>
public enum BlackjackSuit
{
    CLUBS = 0,
    SPADES = 3
}
