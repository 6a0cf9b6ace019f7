namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// The bot's mood: irritation (0..100, steamy and tilt levels), its latest increase, and nervousness.
    /// </summary>
    public class PlayerBehavior
    {
        public double irritation;
        public double altIrritation;
        public double nervous;
    }
}
