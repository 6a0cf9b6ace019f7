/*
 * Replaces the shuffled poker deck with a fixed sequence of nine cards so deals are predictable.
 * ShuffleDecks loads that sequence, or a saved deck is passed to the constructor. GetPlayerCards
 * and GetCards then take cards from the front of Deck and remove each one as it is dealt, so after
 * a shuffle the first hand is the Ace of Spades and the Jack of Hearts.
 */
using System.Collections.Generic;
using System;

public class PokerCardTestData : PokerCardData
{
    public PokerCardTestData() : base()
    {

    }

    public PokerCardTestData(List<CardInfo> savedDeck)
    {
        // The list is kept by reference, so a later ShuffleDecks call also clears the caller's
        // list.
        Deck = savedDeck;
    }

    public override void ShuffleDecks(PokerType pokerType, int _amount = 1)
    {
        Deck.Clear();
        ExcludedCards.Clear();

        List<CardInfo> newCards = new List<CardInfo>();
        List<CardInfo> excludedCards = new List<CardInfo>();

        SetTestCards(newCards);

        // Cards below this value go into ExcludedCards. With 10, values 2 to 9 of every suit are
        // excluded, which is 32 cards per deck. With 2, the loop starts at 2, so no card is
        // excluded.
        int cardAmount = pokerType == PokerType.ROYAL_POKER ? 10 : 2;

        for (int i = 0; i < _amount; i++)
        {
            for (int type = 0; type < 4; type++)
            {
                for (int value = 2; value < Enum.GetValues(typeof(CardValue)).Length; value++)
                {
                    CardInfo card = new CardInfo();
                    card.Suit = type;
                    card.Value = value;
                    if (card.Value >= cardAmount)
                        continue;

                    excludedCards.Add(card);
                }
            }
        }

        Deck = newCards;
        ExcludedCards = excludedCards;
    }

    public override List<CardInfo> GetPlayerCards()
    {
        List<CardInfo> cards = new List<CardInfo>();

        // Throws ArgumentOutOfRangeException if fewer than two cards remain.
        cards.Add(Deck[0]);
        Deck.RemoveAt(0);
        cards.Add(Deck[0]);
        Deck.RemoveAt(0);

        return cards;
    }

    public override List<CardInfo> GetCards(int _amount)
    {
        List<CardInfo> cards = new List<CardInfo>();

        for (int i = 0; i < _amount; i++)
        {
            cards.Add(Deck[0]);
            Deck.RemoveAt(0);
        }

        return cards;
    }

    private void SetTestCards(List<CardInfo> deckCards)
    {
        deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Ace));
        deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Jack));
        deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Seven));
        deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Four));
        deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Seven));
        deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Queen));
        deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Five));
        deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Three));
        deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Jack));
    }
}
