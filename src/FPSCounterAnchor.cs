/// <summary>
/// Screen corner where FPSCounter draws.
/// </summary>
public enum FPSCounterAnchor
{
    TopLeft,
    BottomLeft
}
