namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// One street's odds as ChanceCalculator reports them, all on a 0..100 scale. The bot reads the
    /// first entry (now) as its feel and the last one (the river) as its possibility.
    /// </summary>
    public class InfoRO
    {
        /// <summary>The bot's hand strength: share of possible opponent holdings it beats.</summary>
        public double ownRanking;

        /// <summary>The same strength measure for the strongest opponent hand; never 0.</summary>
        public double otherRanking;

        /// <summary>The part of otherRanking coming from opponent hands that beat the bot.</summary>
        public double otherHigh;
    }
}
