/*
 * Holds one payline as a grid of flags parsed from a JSON array of boolean arrays. Calculator
 * reads the outer index as the reel and the inner index as the row on that reel, with true marking
 * a cell the line passes through.
 */
using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Slots.Configs
{
    public class PaylineConfig
    {
        public List<List<bool>>    payline;

        public PaylineConfig(JSONObject paylinesMultiArray)
        {
            payline = new List<List<bool>>();
            for (int i = 0; i < paylinesMultiArray.list.Count; i++)
            {
                JSONObject singleArray = paylinesMultiArray.list[i];
                payline.Add(new List<bool>());
                for (int j = 0; j < singleArray.list.Count; j++)
                {
                    payline[i].Add(singleArray.list[j].b);
                }
            }
        }

        public string GetPaylineDebugString()
        {
            string line = string.Empty;
            for (int i = 0; i < payline.Count; i++)
            {
                List<bool>  symbols        = payline[i];
                List<string> symbolStrings = new List<string>();
                for (int j = 0; j < symbols.Count; j++)
                {
                    symbolStrings.Add(symbols[j].ToString());
                }
                // Prints one text line per reel, such as "False, True, False".
                line += string.Join(", ", symbolStrings.ToArray()) + "\n";
            }
            return line;
        }
    }
}
