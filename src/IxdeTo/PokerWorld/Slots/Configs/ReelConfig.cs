/*
 * Holds one reel strip as symbol values in file order. An index into the strip is a reel position,
 * and the strip's length bounds the random steps and the positions Calculator uses.
 */
using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Slots.Configs
{
    public class ReelConfig
    {
        List<int> m_Values = new List<int>();
        
        public ReelConfig(JSONObject reels)
        {
            for (int i = 0; i < reels.list.Count; i++)
            {
                m_Values.Add((int)reels.list[i].n);
            }
        }

        public List<int> GetReelValues()
        {
            // Returns the live list, so changes a caller makes alter the reel itself.
            return m_Values;
        }

        public int GetReelLength()
        {
            return m_Values.Count;
        }

        public int GetValueByIndex(int index)
        {
            return m_Values[index];
        }

        public string GetReelDebugString()
        {
            string[] returnString = new string[m_Values.Count];
            for (int i = 0; i < m_Values.Count; i++)
            {
                returnString[i] = m_Values[i].ToString();
            }
            return string.Join(", ", returnString);
        }
    }
}
