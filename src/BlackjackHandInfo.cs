/*
 * Holds one blackjack hand's cards, totals, bet and outcome as a serializable record. Each method
 * that changes the cards reruns the split check, so Splittable always reflects the current first
 * two cards.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BlackjackHandInfo
{
	public List<CardInfo> Cards = new List<CardInfo>();
	public List<CardInfo> AddedCards = new List<CardInfo>();
	public List<int> HandValues = new List<int>();
	public int LowValue;
	public int HighValue;
	public bool Splittable;
	public bool Blackjack;
	public BlackjackResult Result;
	public BlackjackAction LastAction;
	public long Bet;
	public bool Split;
	public bool Doubled;
	public long WonChips;

	public BlackjackHandInfo () 
	{
	}

	public BlackjackHandInfo(List<CardInfo> cards)
	{
		Cards = cards;
		AddedCards = new List<CardInfo>();
		SetSplittable ();
	}

	/// <summary>
	/// Only a two-card hand gives up a card. The second card is removed and returned, and the first
	/// stays. Any other count returns null and leaves the hand unchanged.
	/// </summary>
	public CardInfo RemoveCard()
	{
		if (Cards.Count == 2) 
		{
			CardInfo card = Cards[1];
			Cards.RemoveAt(1);
			return card;
		}
		return null;
	}

	public void AddCard(CardInfo card)
	{
		Cards.Add(card);
		AddedCards.Add(card);
		SetSplittable();
	}

	public void AddCards(List<CardInfo> cards)
	{
		Cards = cards;
		AddedCards = new List<CardInfo>();
		SetSplittable();
	}

	/// <summary>
	/// Takes the low total from index 0 and the high total from index 1 when present. With a single
	/// value both totals equal it. An empty list throws on the first read.
	/// </summary>
	public void SetHandValue(List<int> values)
	{
		LowValue = values[0];
		if (values.Count > 1) 
		{
			HighValue = values[1];
		} 
		else 
		{
			HighValue = LowValue;
		}
	}

	private void SetSplittable()
	{
		// The range check admits exactly two cards; any other count clears Splittable.
		if (Cards.Count > 1 && Cards.Count <= 2)
		{
			// Values above 10 are capped at 10, so for example 12 and 13 both become 10 and the
			// pair is splittable.
			int value1 = Cards[0].Value > 10 ? 10 : Cards[0].Value;
			int value2 = Cards[1].Value > 10 ? 10 : Cards[1].Value;
			if (value1 == value2)
				Splittable = true;
			else
				Splittable = false;
		}
		else
		{
			Splittable = false;
		}
	}
}
