namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// A tight, aggressive bot: plays few hands and raises them. Its values come from the bot's poker level.
    /// </summary>
    public class PlayerTightAggressive : PlayerConfig
    {
        public PlayerTightAggressive(int pokerLevel)
        {
            PlayerProfile.Fill(this, "TightAggressive", pokerLevel, 1, 1);
        }
    }
}
