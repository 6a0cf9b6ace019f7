/*
 * Holds cumulative game counters as public int fields, marked Serializable so they can be stored
 * and restored as one value; every field starts at zero except bestHandWon.
 */
using System;
using UnityEngine;

/// <summary>
/// Save game data
/// </summary>
[Serializable]
public class StatisticsData
{
    public int totalMatchesPlayed;
    public int totalMatchesWon;

    public int totalDailyChallengesPlayed;
    public int totalDailyChallengesWon;

    public int playerBusted;

    public int totalHandsPlayed;
    public int totalHandsWon;

    public int biggestPotWon;

    public int objectivesStarted;
    public int objectivesCompleted;
    public int objectivesFailed;

    public int blackjackHandsPlayed;
    public int blackjackHandsWon;
    public int blackjackHandsLost;
    public int blackjackHandsTied;

    public int trophyGoldCount;
    public int trophySilverCount;
    public int trophyBronzeCount;

    /// <summary>
    /// Starts at -1 instead of the int default of zero, marking that no value has been recorded
    /// yet.
    /// </summary>
    public int bestHandWon = -1;
}
