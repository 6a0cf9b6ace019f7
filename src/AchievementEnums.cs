/// <summary>
/// What an AchievementInfo entry counts.
/// </summary>
public enum AchievementType
{
    WinTournaments,
    WinGoldenTrophies,
    CompleteTournamentX,
    BeatNotorious,
    Win7InARow,
    SpendChipsOnStatusSymbols,
    FreeChipsEarned,
    Bust3,
    Bluff4,
    GetHandCards,
    WinWithHand
}

/// <summary>
/// What a LeaderboardInfo entry submits: the best win streak, players busted, the highest chip count.
/// </summary>
public enum LeaderboardType
{
    WinStreak,
    BustedPlayers,
    Chips
}
