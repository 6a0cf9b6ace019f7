/// <summary>
/// What a timed objective counts; ObjectivesManager maps each to the GameEvents it listens to.
/// </summary>
public enum ObjectiveType
{
    WIN_TROPHIES,
    WIN_GOLDEN_TROPHIES,
    WIN_CHIPS,
    POKERACTION_ALLIN,
    POKERACTION_BUST,
    BUY_STATUS_SYMBOL,
    HAND_THREE_OF_KIND,
    HAND_STRAIGHT,
    HAND_FLUSH,
    HAND_FULL_HOUSE,
    HAND_FOUR_OF_A_KIND,
    DEFEAT_THREE_OF_KIND,
    DEFEAT_STRAIGHT,
    DEFEAT_FLUSH,
    POKER_STATE_BIG_STACK_BULLY,
    POKER_STATE_ONFIRE,
    DEFEAT_WORLDTOP_PLAYERS
}

/// <summary>
/// How progress adds up; every objective in ObjectivesConfig counts up to its target.
/// </summary>
public enum ObjectiveCountType
{
    INCREMENTAL
}

/// <summary>
/// Family of an objective; the three offered at once come from different groups.
/// </summary>
public enum ObjectiveGroup
{
    WIN_TROPHIES,
    POKERACTION,
    STATUS_SYMBOL,
    WIN_HAND,
    DEFEAT_HAND,
    POKER_STATE,
    WORLDTOP_PLAYERS,
    WIN_CHIPS
}
