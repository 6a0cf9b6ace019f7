/*
 * Records one player's result from the last hand: cards, winning cards, hand value and chips won.
 * It also serves as a comparer that orders results best-first. Ties on hand value fall through to
 * the winning cards' values, compared position by position, and then to chips won.
 * LastHandResultDataList pairs those results with the community cards.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LastHandResultData : IComparer<LastHandResultData>
{
    public int playerID;
    public string playerName;
    public List<CardInfo> handCards = new List<CardInfo>();
    public List<CardInfo> winningCards = new List<CardInfo>();
    public HandValue handValue;
    public long chipsWon;

    /// <summary>
    /// Negative means p1 ranks higher, so List.Sort with this comparer puts the strongest result
    /// first. For example, equal hand values with winning cards of 10 and 8 at the first position
    /// return -1, placing p1 ahead.
    /// </summary>
    public int Compare(LastHandResultData p1, LastHandResultData p2)
    {
        int result = CompareByHandValue(p1, p2);

        if (result == 0)
        {
            int valueResult = CompareCardValuesOfHand(p1, p2);
            if (valueResult == 0)
            {
                return CompareChipsWon(p1, p2);
            }
            else
            {
                return valueResult;
            }
        }
        else
        {
            return result;
        }
    }

    int CompareByHandValue(LastHandResultData p1, LastHandResultData p2)
    {
        if (p1.handValue > p2.handValue)
        {
            return -1;
        }
        else if (p1.handValue < p2.handValue)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Walks p1's winning cards in order and returns at the first position where the values differ.
    /// Equal values at every position give 0.
    /// </summary>
    int CompareCardValuesOfHand(LastHandResultData p1, LastHandResultData p2)
    {
        for (int i = 0; i < p1.winningCards.Count; i++)
        {
            if (p1.winningCards[i].Value > p2.winningCards[i].Value)
            {
                return -1;
            }
            else if (p1.winningCards[i].Value < p2.winningCards[i].Value)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// The final tiebreak, where more chips won ranks higher.
    /// </summary>
    int CompareChipsWon(LastHandResultData p1, LastHandResultData p2)
    {
        if (p1.chipsWon > p2.chipsWon)
        {
            return -1;
        }
        else if (p1.chipsWon < p2.chipsWon)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}

[System.Serializable]
public class LastHandResultDataList
{
    public List<LastHandResultData> lastHandResultDataList = new List<LastHandResultData>();
    public List<CardInfo> cardsOnTable = new List<CardInfo>();
}
