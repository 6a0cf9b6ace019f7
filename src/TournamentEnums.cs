/// <summary>
/// Game a tournament is played in; TournamentManager hands it to the manager of that game.
/// </summary>
public enum TournamentType
{
    POKER,
    BLACKJACK,
    SLOTS
}

/// <summary>
/// The boat tournaments of TournamentConfig, one per boat.
/// </summary>
public enum TournamentID
{
    BLACKJACK_0,
    SLOTS_0
}
