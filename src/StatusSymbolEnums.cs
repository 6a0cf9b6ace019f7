/// <summary>
/// Where a status symbol stands for the player: its category still locked by level, waiting for the
/// previous symbol of its category, on sale, or bought.
/// </summary>
public enum StatusSymbolState
{
    LOCKED,
    UNAVAILABLE,
    AVAILABLE,
    OWNED
}

/// <summary>
/// The status symbol categories, one menu row each. The names are language keys (NAME and
/// NAME_TITLE) and notorious requirements name them as text, so they must not be renamed.
/// </summary>
public enum StatusSymbolType
{
    WATCH,
    CAR,
    HOUSE,
    YACHT
}

/// <summary>
/// What a StatusNotificationMenu announces: a category unlocked by level, or a symbol on sale.
/// </summary>
public enum StatusNotificationType
{
    CATEGORYUNLOCK,
    ITEMAVAILABLE
}
