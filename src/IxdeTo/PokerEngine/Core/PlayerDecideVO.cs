namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// A bot's decision as BotsManager hands it to PokerEventHandler.PokerDecision. addChips is the
    /// number of chips the bot puts in now, the call included (not its new total bet); an all-in is
    /// RAISE with the whole stack.
    /// </summary>
    public class PlayerDecideVO
    {
        public PokerAction action;
        public long addChips;
        public int playerId;

        public PlayerDecideVO(PokerAction action, long addChips, int playerId)
        {
            this.action = action;
            this.addChips = addChips;
            this.playerId = playerId;
        }
    }
}
