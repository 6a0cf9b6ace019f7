/*
 * Plain data for one paying line: its index, length and win amount, plus a particle flag that
 * starts true.
 */
namespace IxdeTo.PokerWorld.Slots
{
    public class LinePayoutInfo
    {
        public int lineIndex;
        public int lineLength;
        public long winAmount;
        public bool canSpawnParticles = true;

        public LinePayoutInfo(int lineIndex, int lineLength, long winAmount)
        {
            this.lineIndex = lineIndex;
            this.lineLength = lineLength;
            this.winAmount = winAmount;
        }
    }
}
