using System;

/// <summary>
/// Share of a prize, in percent, for the places 1 to 3.
/// </summary>
[Serializable]
public class RewardData
{
    public int first;
    public int second;
    public int third;

    public RewardData()
    {
    }

    public RewardData(int first, int second, int third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }
}
