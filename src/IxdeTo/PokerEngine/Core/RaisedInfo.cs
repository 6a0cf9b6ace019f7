namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// Raises made by the other players, in this betting turn and in the whole hand.
    /// </summary>
    public class RaisedInfo
    {
        public int timesRaised;
        public int timesRaisedInTurn;
    }
}
