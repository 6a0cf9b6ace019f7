namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// The bluff the bot has chosen ("probe", "steal", "badFuture" ...) and whether it slow-played.
    /// </summary>
    public class PlayerAction
    {
        public string bluff = string.Empty;
        public bool slowPlay;
    }
}
