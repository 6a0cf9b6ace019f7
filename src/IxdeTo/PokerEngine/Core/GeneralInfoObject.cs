using System;
using System.Reflection;

namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// The table as one bot sees it at one decision: chip amounts, player counts and the 0..10
    /// rankings that the decision balances weigh. Amounts are in chips; "blind amounts" are in the
    /// bot's relevant big blind (bigBlindBet).
    /// </summary>
    public class GeneralInfoObject
    {
        public long bigBlindBet;
        public long toCall;
        public long toSpend;
        public long blindAmountToCall;
        public int playersRaisedInTurn;
        public int playersTotal;
        public int playersStillPlaying;
        public int playersAmount_aHead;
        public int playersAmountBeforeMe;
        public long ownTurnBet;
        public long ownTotalRoundBet;
        public long inAfterCall;
        public long ownTotalValueOnTable;
        public long totalTableBet;
        public long profitOnTable;
        public long investPerc;
        public float percToCall;
        public int raisedThisTurn;
        public double ranking_baToCall;
        public double ranking_position;
        public double ranking_stillPlaying;
        public double ranking_alreadyEnoughIn;
        public double ranking_alreadyRaised;
        public double ranking_state;
        public double ranking_history_raise;
        public float steamyInflPerc;
        public double decideToRaiseRanking;
        public double raiseRankingBase;

        /// <summary>
        /// The value of the field of that name, as a double. The decision balances are keyed by field
        /// names; a key that names no field (such as "decideToRaiseAim") reads as 0.
        /// </summary>
        public double GetValue(string name)
        {
            FieldInfo field = typeof(GeneralInfoObject).GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field == null)
                return 0.0;
            return Convert.ToDouble(field.GetValue(this));
        }
    }
}
