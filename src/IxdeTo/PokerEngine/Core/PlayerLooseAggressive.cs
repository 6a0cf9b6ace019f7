namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// A loose, aggressive bot: plays many hands and raises often. Its values come from the bot's poker level.
    /// </summary>
    public class PlayerLooseAggressive : PlayerConfig
    {
        public PlayerLooseAggressive(int pokerLevel)
        {
            PlayerProfile.Fill(this, "LooseAggressive", pokerLevel, -1, 1);
        }
    }
}
