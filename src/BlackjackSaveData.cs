using System;

/// <summary>
/// One saved blackjack session: the round as the engine last saved it, its shoe, and the table it
/// was played at, so a resumed game keeps its bets and chip buttons.
/// </summary>
[Serializable]
public class BlackjackSaveData
{
    public BlackjackGameData gameData;
    public BlackjackCardData cardData;
    public BlackJackInfo blackjackInfo;
}
