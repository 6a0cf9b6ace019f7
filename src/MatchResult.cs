/*
 * Holds a match outcome: the spot id, the placement, where -1 means no placement, and a left-game
 * flag; it can be serialized and is passed in event arguments.
 */
using System;

public class MatchResultEventArgs : EventArgs
{
    public MatchResult matchResult;

    public MatchResultEventArgs(MatchResult m)
    {
        this.matchResult = m;
    }
}

[System.Serializable]
public class MatchResult
{
    public string spotId;

    public int placeNumber;

    public bool leftGame;

    public MatchResult()
    {

    }

    /// <summary>
    /// Used with -1 to create a result before the real placement is known.
    /// </summary>
    public MatchResult(int placeNumber)
    {
        this.placeNumber = placeNumber;
    }

    public override string ToString()
    {
        return string.Format("PlaceNumber:{0}", placeNumber);
    }
}
