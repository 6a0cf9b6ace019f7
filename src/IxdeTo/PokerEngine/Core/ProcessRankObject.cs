namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// The result of reading the chance list: the feel of the hand now and its possibility category.
    /// </summary>
    public class ProcessRankObject
    {
        public PlayerFeelObject feelObj;
        public int possCat;

        public ProcessRankObject(PlayerFeelObject feelObj, int possCat)
        {
            this.feelObj = feelObj;
            this.possCat = possCat;
        }
    }
}
