namespace IxdeTo.PokerWorld.Chests
{
    /// <summary>
    /// Whether a reward visual plays its entrance animation when shown (ANIMATING) or just appears.
    /// </summary>
    public enum ChestVisualRewardState
    {
        NONE,
        ANIMATING
    }
}
