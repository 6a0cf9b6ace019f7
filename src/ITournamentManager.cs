/// <summary>
/// A game's manager (poker, blackjack, slots) that TournamentManager asks in turn; each accepts only
/// its own kind of tournament.
/// </summary>
public interface ITournamentManager
{
    /// <summary>
    /// Returns false when the info is not this manager's kind or the user may not play it.
    /// </summary>
    bool StartTournament(TournamentInfo tournamentInfo);

    /// <summary>
    /// Resumes a session saved before the game was closed; false when there is none.
    /// </summary>
    bool StartSavedTournament();
}
