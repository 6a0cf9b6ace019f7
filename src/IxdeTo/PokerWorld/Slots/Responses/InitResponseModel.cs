/*
 * Carries slot start-up data: a strip index per reel, the bet amounts on offer and the free spins
 * available. It is Serializable, so Unity can serialize its public fields.
 */
namespace IxdeTo.PokerWorld.Slots.Responses
{
    [System.Serializable]
    public class InitResponseModel
    {
        public int[] slotIndexes;
        public long[] betOptions;
        public int freeSpinsAvailable;

        public InitResponseModel(int[] slotIndexes, long[] betOptions, int freeSpinsAvailable)
        {
            this.slotIndexes = slotIndexes;
            this.betOptions = betOptions;
            this.freeSpinsAvailable = freeSpinsAvailable;
        }
    }
}
