/*
 * Deck source with a fixed, unshuffled order, so deals repeat from run to run. ShuffleDecks puts a
 * scripted run of cards first, followed by plain ordered decks. Every deal method removes cards
 * from the front of Deck, so the scripted cards come out first and in their listed order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BlackjackTestCardData : BlackjackCardData
{
	public BlackjackTestCardData() {}

	public BlackjackTestCardData(List<CardInfo> savedDeck)
	{
		Deck = savedDeck;
	}

	/// <summary>
	/// No random shuffling takes place. The new deck is the scripted cards followed by _amount
	/// decks, each laid out suit by suit and then value by value. Deck.Clear empties the old list
	/// before Deck is pointed at the newly built one.
	/// </summary>
	public override void ShuffleDecks(int _amount = 1)
	{
		Deck.Clear();

		List<CardInfo> deckCards = new List<CardInfo>();

		SetTestCards(deckCards);

		for (int i = 0; i < _amount; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				// k starts at 1, so the first CardValue entry is skipped and each suit gets one
				// card fewer than the enum's length.
				for (int k = 1; k < Enum.GetValues(typeof(CardValue)).Length; k++)
				{
					CardInfo card = new CardInfo();
					card.Suit = j;
					card.Value = k;
					deckCards.Add(card);
				}
			}
		}
		Deck = deckCards;
	}

	/// <summary>
	/// The order here is the deal order: the front-taking Get methods hand these out first, in this
	/// exact sequence.
	/// </summary>
	private void SetTestCards(List<CardInfo> deckCards)
	{
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.King));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Ten));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Seven));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Ten));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.King));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.King));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Ace));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Queen));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Ace));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Clubs, CardValue.Three));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Three));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Ace));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Two));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Three));
		deckCards.Add(new CardInfo(CardSuit.Spades, CardValue.Four));
		deckCards.Add(new CardInfo(CardSuit.Hearts, CardValue.Four));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Three));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Ace));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Ace));
		deckCards.Add(new CardInfo(CardSuit.Diamonds, CardValue.Ace));
	}

	/// <summary>
	/// Removes and returns the two front cards in order. With fewer than two cards left, the
	/// indexing throws.
	/// </summary>
	public override List<CardInfo> GetPlayerCards()
	{
		List<CardInfo> cards = new List<CardInfo>();

		cards.Add(Deck[0]);
		Deck.RemoveAt(0);
		cards.Add(Deck[0]);
		Deck.RemoveAt(0);
		return cards;
	}

	/// <summary>
	/// Removes and returns _amount cards from the front. Zero or a negative amount returns an empty
	/// list and leaves Deck unchanged.
	/// </summary>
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

	public override CardInfo GetCard()
	{
		// The new CardInfo is replaced at once, so the card returned is the one taken from Deck's
		// front.
		CardInfo card = new CardInfo();
		card = Deck[0];
		Deck.RemoveAt(0);
		return card;
	}
}
