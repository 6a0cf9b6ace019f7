/*
 * Serializable container for a set of reel positions.
 */
namespace IxdeTo.PokerWorld.Slots.Calculations
{
    [System.Serializable]
    public struct ReelIndexesSaveData
    {
        public int[] reelIndexes;

        public ReelIndexesSaveData(int[] reelIndexes)
        {
            // Stores the array reference without copying it.
            this.reelIndexes = reelIndexes;
        }
    }
}
