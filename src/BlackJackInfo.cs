using System;
using System.Collections.Generic;

/// <summary>
/// The blackjack boat's tournament. bettingAmounts holds fiche indices (not chip values), one per
/// chip button of the bet interface; BlackJackManager fills them for the player's region.
/// </summary>
[Serializable]
public class BlackJackInfo : TournamentInfo
{
    public List<int> bettingAmounts = new List<int>();

    public BlackJackInfo()
    {
        tournamentType = TournamentType.BLACKJACK;
        // The boat's own spot id, so a request made without the boat popup still names it.
        spotId = "BOAT_1";
    }
}
