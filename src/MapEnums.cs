/// <summary>
/// Where a spot stands for the user. The LockedBy* values tell which lock the spot's popup explains;
/// plain Locked is the look before the intro and of a rival not yet reachable.
/// </summary>
public enum SpotState
{
    Locked,
    Unlocked,
    Completed,
    LockedByCluster,
    LockedByLinks,
    LockedByLevel,
    LockedByLevelAndLinks,
    LockedByReputation,
    LockedByReputationAndLinks,
    LockedByBeta
}

/// <summary>
/// Kind of spot: a cluster's main spot is won with any top-3 place and unlocks the next cluster.
/// </summary>
public enum SpotType
{
    Normal,
    MainSpot,
    NotoriousSpot,
    DailyChallengeSpot,
    TournamentSpot
}

/// <summary>
/// Drawn size of a spot; picks the label offset and the close-up zoom.
/// </summary>
public enum SpotSize
{
    Small,
    Medium,
    Large
}

/// <summary>
/// Regions of the map. Values run 0..n-1 with no gaps: ClusterManager indexes its colour list by
/// them, CLUSTERn is region n (WorldManager.clusters[i] holds CLUSTER(i+1)), CLUSTER0 holds the
/// rivals and keeps the world's own colours, and NONE is a spot outside any cluster.
/// </summary>
public enum ClusterID
{
    CLUSTER0,
    CLUSTER1,
    CLUSTER2,
    CLUSTER3,
    CLUSTER4,
    CLUSTER5,
    CLUSTER6,
    NONE
}

/// <summary>
/// A line between linked spots is broken (moving dashes) until the spot it leads from is won.
/// </summary>
public enum LineState
{
    Broken,
    Solid
}

/// <summary>
/// Side a cluster title slides in from and out to.
/// </summary>
public enum TextMoveDirection
{
    LeftInRightOut,
    RightInLeftOut
}

/// <summary>
/// The two pooled particle kinds of a trophy celebration.
/// </summary>
public enum FireworkType
{
    Firework,
    Light
}
