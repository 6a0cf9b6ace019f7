namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// How the bot feels about its hand, worked out from one InfoRO (percentages and differences).
    /// </summary>
    public class PlayerFeelObject
    {
        public double winFeelPerc;
        public double otherChanceFeelPerc;
        public double oppDiff;
        public double oppDiffPerc;
    }
}
