/*
 * Defines the suit codes, the poker hand names in rank order, and a serializable card that stores
 * suit and value as plain ints. Because of the int fields, cards built from either the poker or
 * the blackjack enums fit the same type.
 */
using UnityEngine;
using System;

public class CardType
{
    public const int CLUBS = 0;
    public const int DIAMONDS = 1;
    public const int HEARTS = 2;
    public const int SPADES = 3;
}

public class HandNames
{
    public const string HIGHEST_CARD = "HighestCard";
    public const string PAIR = "Pair";
    public const string TWO_PAIR = "Two Pair";
    public const string THREE_OF_A_KIND = "ThreeOfaKind";
    public const string STRAIGHT = "Straight";
    public const string FLUSH = "Flush";
    public const string FULLHOUSE = "Fullhouse";
    public const string FOUR_OF_A_KIND = "FourOfaKind";
    public const string STRAIGHT_FLUSH = "StraightFlush";
    public const string ROYAL_FLUSH = "RoyalFlush";

    /// <summary>
    /// Built the first time HandNameArray is read and reused on every later read.
    /// </summary>
    static string[] _handNameArray;

    public static string[] HandNameArray
    {
        get
        {
            if (_handNameArray == null)
            {
                _handNameArray = new string[]
                {
                    HIGHEST_CARD, PAIR, TWO_PAIR, THREE_OF_A_KIND, STRAIGHT, FLUSH, FULLHOUSE, FOUR_OF_A_KIND, STRAIGHT_FLUSH,
                    ROYAL_FLUSH
                };
            }
            return _handNameArray;
        }
    }

    /// <summary>
    /// Index 0 is HighestCard and 9 is RoyalFlush, so 2 returns "Two Pair". Any number outside 0 to
    /// 9 throws IndexOutOfRangeException.
    /// </summary>
    public static string GetHandNameByNumber(int handNumber)
    {
        return HandNameArray[handNumber];
    }
}

[Serializable]
public class CardInfo
{
    public int Value;
    public int Suit;

    public CardInfo() { }

    public CardInfo(PokerCardData.CardSuit suit, PokerCardData.CardValue value)
    {
        Suit = (int)suit;
        Value = (int)value;
    }

    public CardInfo(BlackjackCardData.CardSuit suit, BlackjackCardData.CardValue value)
    {
        Suit = (int)suit;
        Value = (int)value;
    }
    /// <summary>
    /// These alternate names read and write the same Value and Suit fields.
    /// </summary>
    public int cardValue { get { return Value; } set { Value = value; } }
    public int cardColor { get { return Suit; } set { Suit = value; } }

    public override string ToString()
    {
        return string.Format("Value:{0}, Suit:{1}", Value, Suit);
    }
}
