/// <summary>
/// Moments at which an interstitial ad may be shown.
/// </summary>
public enum AdTiming
{
    POKER_START,
    POKER_START_SAVEGAME,
    POKER_END,
    BLACKJACK_START
}

/// <summary>
/// What the player spent game currency on, for analytics (GameEvents.Sink).
/// </summary>
public enum SinkType
{
    BUYIN_TOURNAMENT,
    BUYIN_WORLD_TOP10,
    BUYIN_BLACKJACK
}

/// <summary>
/// Where the player got game currency from, for analytics (GameEvents.Source).
/// </summary>
public enum SourceType
{
    FIRST_SESSION,
    FREE_DAILY_BONUS,
    FREE_FB_LOGIN,
    FREE_LIKE_US,
    FREE_RATE_US,
    FREE_REFER_FRIEND,
    FREE_SPINNER,
    FREE_WATCH_VIDEO,
    PURCHASE_SPINNER,
    COMPLETED_OBJECTIVE,
    COUPON,
    WIN_BLACKJACK
}
