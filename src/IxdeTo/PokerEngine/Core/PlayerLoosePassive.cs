namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// A loose, passive bot: plays many hands and mostly calls. Its values come from the bot's poker level.
    /// </summary>
    public class PlayerLoosePassive : PlayerConfig
    {
        public PlayerLoosePassive(int pokerLevel)
        {
            PlayerProfile.Fill(this, "LoosePassive", pokerLevel, -1, -1);
        }
    }
}
