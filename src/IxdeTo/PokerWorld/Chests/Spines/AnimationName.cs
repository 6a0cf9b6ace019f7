namespace IxdeTo.PokerWorld.Chests.Spines
{
    /// <summary>
    /// Animations of the chest skeleton; each name is passed to Spine as it is spelled here.
    /// </summary>
    public enum AnimationName
    {
        close,
        close_glow,
        idle_closed,
        idle_closed_glow,
        idle_closed_wiggle,
        idle_closed_wiggle_glow,
        intro,
        open,
        open_glow,
        open_idle,
        open_idle_glow,
        open_short,
        ribbon_ornament_fade
    }
}
