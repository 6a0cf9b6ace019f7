/*
 * Groups a list of payouts and a list of win lengths with a total payout. The parameterless
 * constructor leaves the lists null and the total zero for callers that fill fields themselves.
 */
using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Slots.Responses
{
    public class PaylinesResultModel
    {
        public List<long> payouts;
        public List<int> winLengths;
        public long totalPayout;

        public PaylinesResultModel()
        {
        }

        public PaylinesResultModel(List<long> payouts, List<int> winLengths, long totalPayout)
        {
            this.payouts = payouts;
            this.winLengths = winLengths;
            this.totalPayout = totalPayout;
        }
    }
}
