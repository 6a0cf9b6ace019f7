/// <summary>
/// State of the free wheel and of each step on the way to the jackpot spin. Active must stay the
/// first value: SpinProgressMenu starts the free spin only in the default state.
/// </summary>
public enum SpinState
{
    Active,
    Cooldown,
    Bonus,
    Completed
}

/// <summary>
/// Way the wheel scrolls; the value indexes Spinner's target arrays (0 Up, 1 Down).
/// </summary>
public enum SpinDirection
{
    Up,
    Down
}

/// <summary>
/// Side of the wheel a pin stands on; right pins tilt the other way.
/// </summary>
public enum FlipperDirection
{
    Left,
    Right
}
