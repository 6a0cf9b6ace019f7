/// <summary>
/// Holds an average, an asked average and an amount as floats.
/// </summary>
public class MemoryInfo
{
    public float average;
    public float averageAsked;
    public float amount;
}
