/*
 * Stateless helpers that map reputation to levels and progress using the ascending thresholds in
 * LevelConfig.levelData, where index i holds the reputation at which level i+1 begins. Because
 * levels count thresholds reached, list indices sit one below level numbers throughout. Most
 * helpers read the current level from LevelManager and the reputation from PlayerManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCalculators {

    public static float GetProgressUntilNextLevel()
    {
        return CalculateProgress(LevelManager.Instance.GetUserLevel(), PlayerManager.Instance.UserInfo.Reputation);
    }

    public static float GetProgressUntilNextLevel(int level)
    {
        return CalculateProgress(level - 1, PlayerManager.Instance.UserInfo.Reputation);
    }

    /// <summary>
    /// Returns the reputation still missing, not a fraction. Level 5 with 2000 reputation reads
    /// index 5 (2400) and gives 400. Levels of 1 or below read index 1 (200), and level 30 reads
    /// index 29.
    /// </summary>
    static float CalculateProgress(int level, float reputation)
    {
        List<int> levelReputations = LevelConfig.levelData;

        // check if the player is at level 30
        if (level == 30)
        {
            return levelReputations[level - 1] - reputation;
        } 
        else 
        {
            if (level <= 1)
            {
                // Check the starting point
                return levelReputations[1] - reputation;
            }

            return levelReputations[level] - reputation;
        } 
    }

    /// <summary>
    /// How much level do we need to reach for the entered reputation amount.
    /// THIS IS NOT REPUTATION NEEDED!
    /// Level only!!
    /// </summary>
    /// <param name="reputation"></param>
    /// <returns></returns>
    public static int GetLevelNeededForReputation(float reputation)
    {
        // For example, current level 3 with 1600 reputation gives ReputationToLevel 5, so the
        // result is 2. The result is 0 for the same level and negative below it.
        int level = ReputationToLevel(reputation);
        return level - LevelManager.Instance.GetUserLevel();
    }

    public static float GetProgressUntilChosenReputation(float reputation)
    {
        return reputation - PlayerManager.Instance.UserInfo.Reputation;
    }

    /// <summary>
    /// Maps reputation linearly onto 0 to 1 within a level: currentLevel 5 uses 1600 to 2400, so
    /// 2000 gives 0.5. isOldPreviousLevel shifts one level down (1000 to 1600). At user level 30,
    /// 700000 to 855000 is used whatever currentLevel is. Values outside the range land below 0 or
    /// above 1.
    /// </summary>
    public static float GetCalculatedReputationProgress(float reputation, int currentLevel, bool isOldPreviousLevel = false)
    {
        List<int> levelReputations = LevelConfig.levelData;
        
        // check if the player is at level 30
        if (LevelManager.Instance.GetUserLevel() == 30)
        {
            return GetCalculatedReputationProgress(
                reputation,
                levelReputations[LevelManager.Instance.GetUserLevel() - 2],
                levelReputations[LevelManager.Instance.GetUserLevel() - 1],
                0,
                1);
        }
        else
        {
            if (isOldPreviousLevel)
            {
                return GetCalculatedReputationProgress(
                reputation,
               levelReputations[currentLevel - 2],
               levelReputations[currentLevel - 1],
               0,
               1);
            }

            return GetCalculatedReputationProgress(
                reputation,
                levelReputations[currentLevel - 1],
                levelReputations[currentLevel],
                0,
                1);
        }
    }
    
    public static bool IsOldReputationStillWithinLevel(float reputation, int level)
    {
        int oldLevel = ReputationToLevel(reputation);

        if(level == oldLevel){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plain linear remap. When inMin equals inMax the float division gives infinity or NaN.
    /// </summary>
    public static float GetCalculatedReputationProgress(float reputation, float inMin, float inMax, float outMin, float outMax)
    {
        return (reputation - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }

    /// <summary>
    /// Counts every threshold at or below the reputation: 0 gives 1, 500 gives 3, and 855000 or
    /// more gives 30. Negative reputation gives 0.
    /// </summary>
    public static int ReputationToLevel(float reputation)
    {
        List<int> levelReputations = LevelConfig.levelData;
        int level = 0;

        for (int i = 0; i < levelReputations.Count; i++)
        {
            if(levelReputations[i] <= reputation)
            {
                level++;
            }
        }

        return level;
    }

    /// <summary>
    /// Returns a level's starting reputation from index level-1, and index 0 for levels of 0 or
    /// below. The level must not exceed the list's 30 entries.
    /// </summary>
    public static int LevelToReputation(int level)
    {
        List<int> levelReputations = LevelConfig.levelData;

        if(level <= 0)
        {
            return levelReputations[0];
        }

        return levelReputations[level - 1];
    }
}
