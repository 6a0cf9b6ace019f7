/// <summary>
/// A rival's standing against the player: beaten, the next one and challengeable, the next one
/// with its requirement still open, or further up the list.
/// </summary>
public enum NotoriousPlayerState
{
    AVAILABLE,
    NEXT_ON_THE_LIST,
    TOO_HIGH_ON_THE_LIST,
    BEATEN
}

/// <summary>
/// What must be done before a rival can be challenged; ChallengeRequirement.name says where (a
/// ClusterID, a spot id, a status symbol id or a StatusSymbolType name).
/// </summary>
public enum ChallengeRequirementType
{
    NONE,
    GOLDEN_TROPHY_AMOUNT_PER_CLUSTER,
    TROPHY_AMOUNT_PER_CLUSTER,
    GOLDEN_TROPHY_AT_SPOT,
    STATUS_SYMBOL,
    STATUS_SYMBOL_AMOUNT_PER_CATEGORY
}
