/*
 * Holds the pay table as one entry per symbol, parsed in file order from a JSON array; each entry
 * has multipliers indexed by run length. Calculator asks for the multiplier of a symbol and run
 * length and multiplies it by the per-line stake.
 */
using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Slots.Configs
{
    public class PayTableConfig
    {
        public List<PayTableSymbolConfig> payTablesConfigs = new List<PayTableSymbolConfig>();

        public PayTableConfig(JSONObject payTables)
        {
            for (int i = 0; i < payTables.list.Count; i++)
            {
                payTablesConfigs.Add(new PayTableSymbolConfig(payTables.list[i]));
            }
        }
        
        /// <summary>
        /// Goes trough each symbol and returns the required payout
        /// </summary>
        public int GetPayoutBySymbolAndLineCount(int symbol, int lineCount)
        {
            for (int i = 0; i < payTablesConfigs.Count; i++)
            {
                PayTableSymbolConfig currentConfig = payTablesConfigs[i];
                // The first entry with a matching symbol wins. payouts[0] is for a run of one, so
                // lineCount must be from 1 up to the list's length or the indexer throws. A symbol
                // missing from the table pays 0.
                if (currentConfig.symbol == symbol)
                {
                    return currentConfig.payouts[lineCount - 1];
                }
            }
            return 0;
        }

        public string GetPayTableDebugString()
        {
            string debugString = string.Empty;
            for (int i = 0; i < payTablesConfigs.Count; i++)
            {
                debugString += payTablesConfigs[i].GetPayTableSymbolDebugString() + "\n";
            }
            return debugString;
        }
    }

    public class PayTableSymbolConfig
    {
        public int symbol;
        public List<int> payouts;

        public PayTableSymbolConfig (JSONObject data)
        {
            this.payouts = new List<int>();
            symbol = (int)data.GetField("symbol").n;
            List<JSONObject> payouts = data.GetField("payouts").list;
            for (int i = 0; i < payouts.Count; i++)
            {
                // Multipliers are cast to int, which drops any fraction.
                this.payouts.Add((int)payouts[i].n);
            }
        }
        
        public string GetPayTableSymbolDebugString()
        {
            string debugString = "Symbol index: " + symbol + " | Payouts: ";
            string[] payoutStringsList = new string[payouts.Count];
            for (int i = 0; i < payouts.Count; i++)
            {
                payoutStringsList[i] = payouts[i].ToString();
            }
            debugString += string.Join(", ", payoutStringsList);
            return debugString;
        }
    }
}
