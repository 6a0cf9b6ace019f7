namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// States of the slot Engine, raised through Events.OnStateChanged. NOT_INITIALIZED is the
    /// default, so views that have heard no state yet treat the machine as not started.
    /// </summary>
    public enum State
    {
        NOT_INITIALIZED,
        STARTING,
        BETTING,
        SPINNING,
        SHOW_WINNINGS,
        BANKRUPTCY,
        STOPPING
    }

    /// <summary>
    /// Size of a win relative to the bet, smallest first; the big-win overlay builds its text key
    /// from the name (e.g. "MEGA_WIN").
    /// </summary>
    public enum WinState
    {
        NORMAL,
        SUPER,
        MEGA,
        ULTRA
    }

    /// <summary>
    /// The int value is the scroll rect's normalized target (0 or 1) a reel step tweens to.
    /// </summary>
    public enum Direction
    {
        UPWARDS = 0,
        DOWNWARDS = 1
    }

    /// <summary>
    /// The name in lower case is the swoosh spine's skin name.
    /// </summary>
    public enum SwooshColor
    {
        Yellow,
        Red,
        Blue,
        Green
    }
}
