using System;
using System.Collections.Generic;

/// <summary>
/// The poker deck of a match. Cards are dealt from the front of Deck; ExcludedCards holds the cards
/// the variant plays without (ROYAL_POKER drops two to nine), which the bots leave out of their
/// odds. Shuffled with UnityEngine.Random, so a seeded game deals the same cards.
/// </summary>
[Serializable]
public class PokerCardData
{
    public enum CardSuit
    {
        Clubs,
        Diamonds,
        Hearts,
        Spades
    }

    /// <summary>
    /// Values as stored in CardInfo.Value: Two is 2 up to Ace 14. 0 and 1 are never dealt.
    /// </summary>
    public enum CardValue
    {
        None,
        LowAce,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Jack,
        Queen,
        King,
        Ace
    }

    public List<CardInfo> Deck = new List<CardInfo>();
    public List<CardInfo> ExcludedCards = new List<CardInfo>();

    public PokerCardData()
    {
    }

    /// <summary>
    /// Replaces the deck with _amount fresh decks for the variant and shuffles them.
    /// </summary>
    public virtual void ShuffleDecks(PokerType pokerType, int _amount = 1)
    {
        Deck = new List<CardInfo>();
        ExcludedCards = new List<CardInfo>();
        int lowestValue = pokerType == PokerType.ROYAL_POKER ? (int)CardValue.Ten : (int)CardValue.Two;

        for (int deck = 0; deck < _amount; deck++)
        {
            for (int suit = 0; suit < 4; suit++)
            {
                for (int value = (int)CardValue.Two; value <= (int)CardValue.Ace; value++)
                {
                    CardInfo card = new CardInfo();
                    card.Suit = suit;
                    card.Value = value;
                    if (value < lowestValue)
                    {
                        ExcludedCards.Add(card);
                    }
                    else
                    {
                        Deck.Add(card);
                    }
                }
            }
        }

        // Fisher-Yates with the engine's random, so a seed gives the same order.
        for (int i = Deck.Count - 1; i > 0; i--)
        {
            int k = UnityEngine.Random.Range(0, i + 1);
            CardInfo card = Deck[i];
            Deck[i] = Deck[k];
            Deck[k] = card;
        }
    }

    /// <summary>
    /// Removes and returns the top two cards.
    /// </summary>
    public virtual List<CardInfo> GetPlayerCards()
    {
        return GetCards(2);
    }

    public virtual List<CardInfo> GetCards(int _amount)
    {
        List<CardInfo> cards = new List<CardInfo>();
        for (int i = 0; i < _amount; i++)
        {
            cards.Add(Deck[0]);
            Deck.RemoveAt(0);
        }
        return cards;
    }

    public List<CardInfo> GetExcludedCards()
    {
        return ExcludedCards;
    }
}
