using System;

/// <summary>
/// The settings of a poker tournament at a spot: variant, buy-in, players and table size, and the
/// prizes that MatchManager splits over the places.
/// </summary>
[Serializable]
public class MatchInfo : TournamentInfo
{
    public PokerType pokerType;
    public long buyinChips;
    public int buyinTickets;
    /// <summary>
    /// Players in the whole tournament; more than tableSize means several tables.
    /// </summary>
    public int players;
    public TableSize tableSize;
    public float reputationLock;
    public bool lockedByBeta;

    public long chipsReward;
    public int ticketReward;
    public float reputationReward;
    /// <summary>
    /// Chips shared by the winners; set when the match starts (0 means players × buy-in).
    /// </summary>
    public long calculatedChipsPrizePool;

    public MatchInfo()
    {
        tournamentType = TournamentType.POKER;
    }

    public MatchInfo(string spotId, PokerType pokerType, int userLevelLock, long buyinChips, int buyinTickets, int players,
        float reputationLock, bool lockedByBeta, TableSize tableSize, int ticketReward, float reputationReward, long chipsReward)
    {
        tournamentType = TournamentType.POKER;
        this.spotId = spotId;
        this.pokerType = pokerType;
        this.userLevelLock = userLevelLock;
        this.buyinChips = buyinChips;
        this.buyinTickets = buyinTickets;
        this.players = players;
        this.reputationLock = reputationLock;
        this.lockedByBeta = lockedByBeta;
        this.tableSize = tableSize;
        this.ticketReward = ticketReward;
        this.reputationReward = reputationReward;
        this.chipsReward = chipsReward;
    }
}
