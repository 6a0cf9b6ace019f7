/*
 * Holds the serializable data for a blackjack table: a card shoe plus the game-wide state, with a
 * wrapper for chip lists. BlackjackCardData builds the shoe from the two enums and deals by
 * removing cards from index 0. It scores a hand by counting aces as 1 and any value above 10 as
 * 10, then adds a second total 10 higher when an ace is present and that total stays at 21 or
 * below. BlackjackGameData keeps the turn indexes, the state and the players, and is saved
 * together with the card data.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class BlackjackCardData
{
    public enum CardSuit
    {
        Clubs,
        Diamonds,
        Hearts,
        Spades
    }

    /// <summary>
    /// None is 0, so Ace through King are 1 to 13, matching the indices of valueNames and the value
    /// loop in ShuffleDecks.
    /// </summary>
    public enum CardValue
    {
        None,
        Ace,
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
        King
    }

    /// <summary>
    /// The shoe; every deal takes index 0 and removes it, so the front card is always the next one
    /// dealt.
    /// </summary>
    public List<CardInfo> Deck = new List<CardInfo>();

    private List<string> suitNames = new List<string> { "Clubs", "Diamonds", "Hearts", "Spades" };
    private List<string> valueNames = new List<string> { "None", "Ace", "2", "3", "4", "5", "6", "7", "8", "9", "10", "Jack", "Queen", "King" };

    /// <summary>
    /// Discards whatever remains and builds _amount full decks of 4 suits × 13 values, starting at
    /// 1 to skip None, then calls Shuffle on the list. For example, 4 decks give 208 cards, and an
    /// _amount of 0 leaves Deck empty.
    /// </summary>
    public virtual void ShuffleDecks(int _amount = 1)
    {
        Deck.Clear();
        List<CardInfo> cards = new List<CardInfo>();

        for (int deck = 0; deck < _amount; deck++)
        {
            for (int suit = 0; suit < 4; suit++)
            {
                for (int value = 1; value < Enum.GetValues(typeof(CardValue)).Length; value++)
                {
                    CardInfo card = new CardInfo();
                    card.Suit = suit;
                    card.Value = value;
                    cards.Add(card);
                }
            }
        }

        Deck = cards;
        Deck.Shuffle();
    }

    /// <summary>
    /// Deals two cards from the front; Deck must hold at least two, or list indexing throws.
    /// </summary>
    public virtual List<CardInfo> GetPlayerCards()
    {
        List<CardInfo> playerCards = new List<CardInfo>();

        int first = 0;
        playerCards.Add(Deck[first]);
        Deck.RemoveAt(first);

        playerCards.Add(Deck[first]);
        Deck.RemoveAt(first);

        return playerCards;
    }

    /// <summary>
    /// Deals _amount cards from the front; 0 or a negative amount returns an empty list.
    /// </summary>
    public virtual List<CardInfo> GetCards(int _amount)
    {
        List<CardInfo> cards = new List<CardInfo>();
        int first = 0;

        for (int i = 0; i < _amount; ++i)
        {
            cards.Add(Deck[first]);
            Deck.RemoveAt(first);
        }

        return cards;
    }

    /// <summary>
    /// Removes and returns the front card; an empty Deck makes the indexing throw.
    /// </summary>
    public virtual CardInfo GetCard()
    {
        CardInfo card = new CardInfo();

        int first = 0; 
        card = Deck[first];
        Deck.RemoveAt(first);

        return card;
    }

    /// <summary>
    /// Writes one "value of suit" line per card, then a handValue line showing low/high when an ace
    /// can count as 11. Ace and Six give "handValue:7/17", while Ace, King and Five give
    /// "handValue:16".
    /// </summary>
    public string LogCards(List<CardInfo> handCards)
    {
        int handValue = 0;
        bool hasAce = false;
        string log = string.Empty;
        for (int i = 0; i < handCards.Count; ++i)
        {
            int currentValue = handCards[i].cardValue;
            if (currentValue > 10) currentValue = 10; // Handle booty cards
            if (currentValue == 1) hasAce = true; // Check for aces
            handValue += currentValue; // Calculate hand value by booty cards as 10

            log += valueNames[handCards[i].Value] + " of " + suitNames[handCards[i].Suit] + "\n";
        }

        int originalHandValue = handValue;

        if (hasAce && handValue + 10 < 22) // Change ace value when possible
        {
            handValue = handValue + 10;
        }

        log += "handValue:" +  (originalHandValue != handValue ? originalHandValue + "/" + handValue : "" + originalHandValue);
        return log;
    }

    /// <summary>
    /// Returns [total], or [total, total + 10] when an ace is present and total + 10 is at most 21;
    /// Ace and Six give [7, 17]. Two aces give 2 and then 12, so at most one ace is ever raised to
    /// 11.
    /// </summary>
    public List<int> GetHandValue(List<CardInfo> handCards)
    {
        int handValue = 0;
        bool hasAce = false;
        string log = string.Empty;
        for (int i = 0; i < handCards.Count; ++i)
        {
            int currentValue = handCards[i].cardValue;
            if (currentValue > 10) currentValue = 10; // Handle booty cards
            if (currentValue == 1) hasAce = true; // Check for aces
            handValue += currentValue; // Calculate hand value by booty cards as 10

            log += valueNames[handCards[i].Value] + " of " + suitNames[handCards[i].Suit] + ", ";
        }

        List<int> values = new List<int>() { handValue }; 

        if (hasAce && handValue + 10 < 22) // Change ace value when possible
        {
            values.Add(handValue + 10);
        }

        return values;
    }
}

/// <summary>
/// The engine owns one instance and saves it with the card data on each state change.
/// </summary>
[Serializable]
public class BlackjackGameData
{
    public int gameId;

    /// <summary>
    /// During PlayHands these index into Players and into that player's Hands.
    /// </summary>
    public int CurrentPlayersTurn;
    public int CurrentHandTurn;
    public BlackjackState State;
    public int PlayersFoldedBettingRound;
    /// <summary>
    /// Chip breakdown of the latest bet, set to null at each new round.
    /// </summary>
    public List<ListWrapper> BetChipValues;

    public long chipBet;

    public BlackjackPlayerInfo DealerInfo = new BlackjackPlayerInfo();
    public List<BlackjackPlayerInfo> Players = new List<BlackjackPlayerInfo>();
    /// <summary>
    /// Everyone seated; Players is rebuilt from this list at AddPlayers.
    /// </summary>
    public List<BlackjackPlayerInfo> TotalPlayers = new List<BlackjackPlayerInfo>();

    public long minBetAmount;
    public long maxBetAmount;
}

/// <summary>
/// Wraps one inner list so BetChipValues can hold a list of lists as a list of serializable
/// objects.
/// </summary>
[Serializable]
public class ListWrapper
{
    public List<int> list;

    /// <summary>
    /// Stores the given list itself, so later changes made by the caller also show here.
    /// </summary>
    public ListWrapper(List<int> values)
    {
        list = values;
    }
}
