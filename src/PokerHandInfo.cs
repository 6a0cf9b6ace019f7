using System;
using System.Collections.Generic;

/// <summary>
/// The best five-card hand of a player: the cards that make the hand value (CardsForResult, in order
/// of importance) and the kickers that fill it up to five (SideCards, highest first).
/// </summary>
[Serializable]
public class PokerHandInfo
{
    public HandValue HandValue;
    public List<CardInfo> CardsForResult = new List<CardInfo>();
    public List<CardInfo> SideCards = new List<CardInfo>();

    /// <summary>
    /// Positive when this hand beats the other, 0 for a tie: hand value first, then the cards in
    /// order (straights compare by their top card, so the wheel loses to a six-high straight).
    /// </summary>
    public int CompareTo(PokerHandInfo other)
    {
        if (HandValue != other.HandValue)
        {
            return HandValue > other.HandValue ? 1 : -1;
        }

        List<int> mine = RankValues();
        List<int> theirs = other.RankValues();
        for (int i = 0; i < mine.Count && i < theirs.Count; i++)
        {
            if (mine[i] != theirs[i])
            {
                return mine[i] > theirs[i] ? 1 : -1;
            }
        }
        return 0;
    }

    private List<int> RankValues()
    {
        List<int> values = new List<int>();
        bool straight = HandValue == HandValue.STRAIGHT || HandValue == HandValue.STRAIGHT_FLUSH || HandValue == HandValue.ROYAL_FLUSH;
        for (int i = 0; i < CardsForResult.Count; i++)
        {
            int value = CardsForResult[i].Value;
            // The ace at the end of a wheel (5-4-3-2-A) counts low.
            if (straight && i == CardsForResult.Count - 1 && value == (int)PokerCardData.CardValue.Ace && CardsForResult[0].Value == (int)PokerCardData.CardValue.Five)
            {
                value = 1;
            }
            values.Add(value);
        }
        for (int i = 0; i < SideCards.Count; i++)
        {
            values.Add(SideCards[i].Value);
        }
        return values;
    }

    /// <summary>
    /// Evaluates the best hand out of 2 to 7 cards (hole cards plus the table cards dealt so far).
    /// </summary>
    public static PokerHandInfo Evaluate(List<CardInfo> cards)
    {
        List<CardInfo> sorted = new List<CardInfo>(cards);
        sorted.Sort((a, b) => b.Value.CompareTo(a.Value));

        // Straight flush and royal flush
        for (int suit = 0; suit < 4; suit++)
        {
            List<CardInfo> suited = sorted.FindAll(c => c.Suit == suit);
            if (suited.Count >= 5)
            {
                List<CardInfo> straightFlush = FindStraight(suited);
                if (straightFlush != null)
                {
                    HandValue value = straightFlush[0].Value == (int)PokerCardData.CardValue.Ace ? HandValue.ROYAL_FLUSH : HandValue.STRAIGHT_FLUSH;
                    return Make(value, straightFlush, sorted);
                }
            }
        }

        // Groups of equal values, biggest group first, then the higher value
        List<List<CardInfo>> groups = new List<List<CardInfo>>();
        for (int i = 0; i < sorted.Count; i++)
        {
            List<CardInfo> group = groups.Find(g => g[0].Value == sorted[i].Value);
            if (group == null)
            {
                group = new List<CardInfo>();
                groups.Add(group);
            }
            group.Add(sorted[i]);
        }
        groups.Sort((a, b) => a.Count != b.Count ? b.Count.CompareTo(a.Count) : b[0].Value.CompareTo(a[0].Value));

        if (groups[0].Count == 4)
        {
            return Make(HandValue.FOUR_OF_A_KIND, groups[0], sorted);
        }

        if (groups[0].Count == 3 && groups.Count > 1 && groups[1].Count >= 2)
        {
            List<CardInfo> fullHouse = new List<CardInfo>(groups[0]);
            fullHouse.AddRange(groups[1].GetRange(0, 2));
            return Make(HandValue.FULL_HOUSE, fullHouse, sorted);
        }

        for (int suit = 0; suit < 4; suit++)
        {
            List<CardInfo> suited = sorted.FindAll(c => c.Suit == suit);
            if (suited.Count >= 5)
            {
                return Make(HandValue.FLUSH, suited.GetRange(0, 5), sorted);
            }
        }

        List<CardInfo> straight = FindStraight(sorted);
        if (straight != null)
        {
            return Make(HandValue.STRAIGHT, straight, sorted);
        }

        if (groups[0].Count == 3)
        {
            return Make(HandValue.THREE_OF_KIND, groups[0], sorted);
        }

        if (groups[0].Count == 2 && groups.Count > 1 && groups[1].Count == 2)
        {
            List<CardInfo> twoPair = new List<CardInfo>(groups[0]);
            twoPair.AddRange(groups[1]);
            return Make(HandValue.TWO_PAIR, twoPair, sorted);
        }

        if (groups[0].Count == 2)
        {
            return Make(HandValue.PAIR, groups[0], sorted);
        }

        return Make(HandValue.HIGH_CARD, new List<CardInfo> { sorted[0] }, sorted);
    }

    /// <summary>
    /// Five cards in a row, highest first, from cards sorted high to low; the ace also ends a
    /// wheel (5-4-3-2-A). Null when there is none.
    /// </summary>
    private static List<CardInfo> FindStraight(List<CardInfo> sorted)
    {
        List<CardInfo> distinct = new List<CardInfo>();
        for (int i = 0; i < sorted.Count; i++)
        {
            if (distinct.Count == 0 || distinct[distinct.Count - 1].Value != sorted[i].Value)
            {
                distinct.Add(sorted[i]);
            }
        }

        for (int start = 0; start + 4 < distinct.Count; start++)
        {
            if (distinct[start].Value - distinct[start + 4].Value == 4)
            {
                return distinct.GetRange(start, 5);
            }
        }

        if (distinct.Count >= 4 && distinct[0].Value == (int)PokerCardData.CardValue.Ace)
        {
            List<CardInfo> wheel = distinct.FindAll(c => c.Value <= (int)PokerCardData.CardValue.Five);
            if (wheel.Count == 4 && wheel[0].Value == (int)PokerCardData.CardValue.Five)
            {
                wheel.Add(distinct[0]);
                return wheel;
            }
        }
        return null;
    }

    /// <summary>
    /// The hand with its result cards and the highest other cards as kickers, up to five cards.
    /// </summary>
    private static PokerHandInfo Make(HandValue value, List<CardInfo> resultCards, List<CardInfo> sorted)
    {
        PokerHandInfo info = new PokerHandInfo();
        info.HandValue = value;
        info.CardsForResult = new List<CardInfo>(resultCards);
        for (int i = 0; i < sorted.Count && info.CardsForResult.Count + info.SideCards.Count < 5; i++)
        {
            if (!info.CardsForResult.Contains(sorted[i]))
            {
                info.SideCards.Add(sorted[i]);
            }
        }
        return info;
    }
}
