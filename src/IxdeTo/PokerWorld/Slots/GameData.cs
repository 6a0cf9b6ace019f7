using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// The slot session the Engine plays and SlotsManager saves: the table's bets, the chosen bet
    /// and the latest win. The Engine changes this same object, so each save stores its progress.
    /// </summary>
    [System.Serializable]
    public class GameData
    {
        /// <summary>
        /// Ascending bet values; empty means the bets of the machine's config are used.
        /// </summary>
        public List<int> m_BettingAmounts = new List<int>();
        public int m_CurrentBetIndex;
        public long m_LatestWinAmount;
    }
}
