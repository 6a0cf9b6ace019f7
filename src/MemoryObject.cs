/// <summary>
/// Holds an average and an asked average as doubles.
/// </summary>
public class MemoryObject
{
    public double average;
    public double averageAsked;
}
