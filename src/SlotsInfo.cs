using System;
using System.Collections.Generic;

/// <summary>
/// The slots boat's tournament. bettingAmounts holds the bet values the machine offers, ascending;
/// SlotsManager fills them for the player's region and chips.
/// </summary>
[Serializable]
public class SlotsInfo : TournamentInfo
{
    public List<int> bettingAmounts = new List<int>();

    public SlotsInfo()
    {
        tournamentType = TournamentType.SLOTS;
        // The boat's own spot id, so a request made without the boat popup still names it.
        spotId = "BOAT_2";
    }
}
