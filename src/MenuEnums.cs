/// <summary>
/// How a menu takes the screen; MenuManager sets it when it makes the menu.
/// </summary>
public enum MenuType
{
    POPUP,
    /// <summary>Hides the world layer and gives the HUD's close button to the menu.</summary>
    FULLSCREEN,
    /// <summary>Opened by the player from a button, bringing its own close button.</summary>
    MANUAL_OPEN
}

/// <summary>
/// The ways a menu can be opened, as MenuType values.
/// </summary>
public static class TypeOfOpenMenu
{
    public const MenuType ManualOpen = MenuType.MANUAL_OPEN;
}

/// <summary>
/// Picks the texts and button actions of DecisionMenu; the names also build language keys.
/// </summary>
public enum DecisionMenuType
{
    NOT_ENOUGH_CHIPS_STATUS_SYMBOL,
    NOT_ENOUGH_CHIPS_SLOTS,
    NOT_ENOUGH_CHIPS_BLACKJACK,
    NOT_ENOUGH_CHIPS_BLACKJACK_SPLIT,
    NOT_ENOUGH_TICKETS,
    NOT_ENOUGH_REPUTATION,
    TIP_NOT_ENOUGH_TICKETS,
    TIP_NOT_ENOUGH_REPUTATION,
    STATUS_SYMBOL_WARNING,
    REMOVE_SPONSOR,
    RESET_PROGRESS,
    FREE_CHIPS_DISABLED,
    NEW_AVATARS_INFO,
    DO_SURVEY,
    GAME_FEEDBACK,
    BACKEND_LOGOUT
}

public enum MiniMenuSubButtonState
{
    NONE,
    LOCKED,
    UNLOCKED,
    ALERT
}
