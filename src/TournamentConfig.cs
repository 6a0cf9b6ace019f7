/*
 * Builds the lookup from tournament ID to its default info, holding one blackjack and one slots
 * entry.
 */
using System.Collections.Generic;

public class TournamentConfig
{
    public Dictionary<TournamentID, TournamentInfo> tournaments;

    public TournamentConfig()
    {
        tournaments = new Dictionary<TournamentID, TournamentInfo>()
        {
            { TournamentID.BLACKJACK_0, new BlackJackInfo() },
            { TournamentID.SLOTS_0, new SlotsInfo() }
        };
    }
}
