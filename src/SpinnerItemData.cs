using System;

/// <summary>
/// One prize slot of a wheel: what it pays, how much, and its chance in percent (a wheel's chances
/// add up to 100).
/// </summary>
[Serializable]
public class SpinnerItemData
{
    public SpinnerPrizeType type;
    public long amount;
    public float winPercentage;
}
