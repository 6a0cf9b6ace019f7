/// <summary>
/// How one slot of the daily challenge chain is drawn; the order matches DailyChallenge's
/// statePanels (0 Locked, 1 Playable, 2 Cooldown, 3 Completed).
/// </summary>
public enum ChallengeState
{
    Locked,
    Playable,
    Cooldown,
    Completed
}

/// <summary>
/// What DailyChallengeManager.OnChallengeChanged reports.
/// </summary>
public enum DailyChallengeNotificationType
{
    AVAILABLE,
    AVAILABILITY_ALMOST_EXPIRED,
    AVAILABILITY_EXPIRED,
    COOLDOWN_STARTED,
    COOLDOWN_COMPLETED
}
