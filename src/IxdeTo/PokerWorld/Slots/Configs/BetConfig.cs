/*
 * Holds one bet tier read from a JSON object: the bet amounts it offers and the balance figure
 * that Config compares against when it picks the options for a player.
 */
namespace IxdeTo.PokerWorld.Slots.Configs
{
    public class BetConfig
    {
        public long[] bets { get; private set; }
        public long balanceRequired { get; private set; }
        
        public BetConfig(JSONObject data)
        {
            // Numeric fields are cast to long, so any fractional part in the file is dropped.
            balanceRequired = (long)data.GetField("balanceRequired").n;
            JSONObject bets = data.GetField("betValues");
            this.bets = new long[bets.list.Count];
            for (int i = 0; i < bets.list.Count; i++)
            {
                long bet      = (long)bets.list[i].n;
                this.bets[i] = bet;
            }
        }

        public string GetBetDebugString()
        {
            string returnString = "Bets: ";
            string[] betStrings = new string[bets.Length];
            for (int i = 0; i < bets.Length; i++)
            {
                betStrings[i] = bets[i].ToString();
            }
            // Produces text such as "Bets: 100, 500 | Balance Required: 1000".
            returnString += string.Join(", ", betStrings) + " | Balance Required: " + balanceRequired;
            return returnString;
        }
    }
}
