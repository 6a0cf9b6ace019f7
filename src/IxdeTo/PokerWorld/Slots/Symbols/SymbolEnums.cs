namespace IxdeTo.PokerWorld.Slots.Symbols
{
    /// <summary>
    /// How a symbol is drawn: still, blurred while its reel spins, lit on a win, or hidden.
    /// </summary>
    public enum State
    {
        NORMAL,
        BLURRY,
        BLURRIER,
        HIGHLIGHTED,
        INACTIVE
    }

    /// <summary>
    /// A reel value from the machine's config, cast straight from its int.
    /// </summary>
    public enum Type
    {
        SYMBOL_0,
        SYMBOL_1,
        SYMBOL_2,
        SYMBOL_3,
        SYMBOL_4,
        SYMBOL_5,
        SYMBOL_6,
        SYMBOL_7,
        SYMBOL_8
    }
}
