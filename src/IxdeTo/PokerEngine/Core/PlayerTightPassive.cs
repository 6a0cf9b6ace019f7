namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// A tight, passive bot: plays few hands and mostly calls. Its values come from the bot's poker level.
    /// </summary>
    public class PlayerTightPassive : PlayerConfig
    {
        public PlayerTightPassive(int pokerLevel)
        {
            PlayerProfile.Fill(this, "TightPassive", pokerLevel, 1, -1);
        }
    }
}
