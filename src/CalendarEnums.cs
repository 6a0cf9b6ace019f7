/// <summary>
/// State of a calendar day. Saved as its number, so values must not be reordered.
/// </summary>
public enum CalendarDayState
{
    INACTIVE,
    ACTIVE,
    COMPLETED,
    MISSED
}

/// <summary>
/// What a calendar day asks the player to do. Remote settings give it as its number, and the names
/// of PLAY_HANDS, WIN_CHIPS and WIN_HANDS are also the text keys of the objective.
/// </summary>
public enum CalendarObjectiveType
{
    PLAY_HANDS,
    WIN_CHIPS,
    WIN_GOLD,
    WIN_HANDS,
    WIN_TOURNAMENT
}
