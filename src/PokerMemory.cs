using System;
using System.Collections.Generic;

/// <summary>
/// What the table remembers of each player's decisions during the match, for the bots: how often a
/// player was asked to act and how often they bet or raised. Saved with the match.
/// </summary>
[Serializable]
public class PokerMemory
{
    public List<PokerMemoryEntry> entries = new List<PokerMemoryEntry>();

    public void AddDecision(int playerId, PokerAction action)
    {
        PokerMemoryEntry entry = entries.Find(e => e.playerId == playerId);
        if (entry == null)
        {
            entry = new PokerMemoryEntry();
            entry.playerId = playerId;
            entries.Add(entry);
        }

        entry.asked++;
        if (action == PokerAction.BET || action == PokerAction.RAISE || action == PokerAction.ALLIN)
        {
            entry.raised++;
        }
    }

    /// <summary>
    /// Averages over the opponents still in the hand: average is the percentage of their decisions
    /// that were bets or raises, averageAsked how many decisions that rests on, amount the number
    /// of opponents counted. Null when nothing is known about them yet.
    /// </summary>
    public MemoryInfo getMemoryInfo(int playerId, PokerGameData gameData)
    {
        float totalPercentage = 0f;
        float totalAsked = 0f;
        int amount = 0;
        for (int i = 0; i < gameData.Players.Count; i++)
        {
            PokerPlayerInfo player = gameData.Players[i];
            if (player.PlayerId == playerId || player.Folded)
            {
                continue;
            }

            PokerMemoryEntry entry = entries.Find(e => e.playerId == player.PlayerId);
            if (entry == null || entry.asked == 0)
            {
                continue;
            }

            totalPercentage += entry.raised * 100f / entry.asked;
            totalAsked += entry.asked;
            amount++;
        }

        if (amount == 0)
        {
            return null;
        }

        MemoryInfo info = new MemoryInfo();
        info.average = totalPercentage / amount;
        info.averageAsked = totalAsked / amount;
        info.amount = amount;
        return info;
    }
}

[Serializable]
public class PokerMemoryEntry
{
    public int playerId;
    public int asked;
    public int raised;
}
