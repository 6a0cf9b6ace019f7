/// <summary>
/// A player's progress as saved on the backend (the SAVE_PLAYER event) and shown on a friend's
/// profile; field names match the backend's JSON keys.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public long Chips;
    public int Tickets;
    public int Level;
    public StatisticsData Statistics;
    /// <summary>Spot id of the last match, e.g. "MIAMI" or "BOAT_1".</summary>
    public string LastPlayedMatch;
    public string DeltaDNAID;
    /// <summary>Name of the avatar sprite the player uses.</summary>
    public string Avatar;
    /// <summary>Index on the notorious (top-10) list; 10 or more means not on it.</summary>
    public int NotoriousRanking;
}
