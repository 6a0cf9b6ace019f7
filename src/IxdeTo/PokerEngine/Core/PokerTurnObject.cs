namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// What the bot knows of the current betting turn.
    /// </summary>
    public class PokerTurnObject
    {
        public int playersRaised;
    }
}
