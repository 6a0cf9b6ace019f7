/*
 * Holds the player's level and reputation in memory and keeps the level in step with GameEvents
 * reputation changes, announcing level-ups. Init, called from GameManager after the PlayerManager
 * prefab exists, seeds both from PlayerManager's UserInfo. Awake subscribes to events and
 * OnDestroy unsubscribes. A saved flag drives a one-time buddy message about the level change, and
 * display helpers format progress within the current level from the same thresholds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LevelManager : Singleton<LevelManager>
{
    public static readonly int MAX_LEVEL = 30;
    /// <summary>
    /// Saved flag: 1 means the message is still due, and 2 means it was shown or is not needed.
    /// </summary>
    const string SHOW_LEVEL_CHANGE_POPUP = "SHOW_LEVEL_CHANGE_POPUP";

    List<int> m_ReputationPerLevel;
    int m_PlayerLevel;
    float m_PlayerReputation;

    void Awake()
    {
        GameEvents.OnUserReputationChanged += OnUserReputationChanged;
        InputManager.OnKeyDownInput += OnKeyDownInput;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// A destroyed manager must stop answering reputation changes, or a new one would level up
    /// twice.
    /// </summary>
    public override void OnDestroy()
    {
        GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
        InputManager.OnKeyDownInput -= OnKeyDownInput;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        base.OnDestroy();
    }

    public void Init()
    {
        // Assigns the same List instance as LevelConfig.levelData, so changes to either are seen
        // by both.
        m_ReputationPerLevel = LevelConfig.levelData;

        PlayerInfo myPlayerInfo = PlayerManager.Instance.UserInfo;

        m_PlayerReputation = myPlayerInfo.Reputation;
        m_PlayerLevel = LevelCalculators.ReputationToLevel(m_PlayerReputation);
     
        // Only players who already have reputation get the flag set to 1, and only when no value
        // exists yet. Anyone else ends with 2 written on the first scene load.
        if(m_PlayerReputation > 0) {
            if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SHOW_LEVEL_CHANGE_POPUP))
            {
                Singleton<SaveAndLoadProxy>.Instance.LoadInt(SHOW_LEVEL_CHANGE_POPUP);
            }
            else
            {
                Singleton<SaveAndLoadProxy>.Instance.SaveInt(SHOW_LEVEL_CHANGE_POPUP, 1);
            }
        }        
    }

    /// <summary>
    /// A rise recalculates upward and raises a single UserLevelUp with the final level, even across
    /// several levels. A drop recalculates downward without an event. Equal values change nothing,
    /// not even the stored reputation.
    /// </summary>
    void OnUserReputationChanged(float reputationBefore, float reputationAfter)
    {
        if (reputationBefore < reputationAfter)
        {
            float previousLevel = m_PlayerLevel;

            m_PlayerReputation = reputationAfter;
            m_PlayerLevel = CalculateLevel(m_PlayerLevel, m_PlayerReputation);

            if (m_PlayerLevel > previousLevel)
            {
                GameEvents.UserLevelUp(m_PlayerLevel);
            }
        }

        if (reputationAfter < reputationBefore)
        {
            m_PlayerReputation = reputationAfter;
            m_PlayerLevel = CalculateLevelBackwards(m_PlayerLevel, m_PlayerReputation);
        }
    }

    void OnKeyDownInput(KeyCode key)
    {
        if (key == KeyCode.A)
        {
            Debug.Log(">>>>> Level = " + m_PlayerLevel);
            Debug.Log(">>>>> Reputation = " + m_PlayerReputation);
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // While the flag is 1, StartScreen loads are skipped. The first other scene enqueues the
        // message, stores 2 and unsubscribes. Any other value unsubscribes at once, so the message
        // is queued at most once.
        if (Singleton<SaveAndLoadProxy>.Instance.LoadInt(SHOW_LEVEL_CHANGE_POPUP) == 1)
        {
            if (scene.name != "StartScreen")
            {
                Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(

                    PersonalMessageType.Buddy,
                    "BUDDY_LEVEL_CHANGE_POPUP",
                    null,
                    "OK",
                    PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessageWithAnimation],
                    string.Empty,
                    null,						
                    string.Empty,
                    null,
                    null));

                Singleton<SaveAndLoadProxy>.Instance.SaveInt(SHOW_LEVEL_CHANGE_POPUP, 2);
                SceneManager.sceneLoaded -= OnSceneLoaded;
            }
        } 
        else
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Singleton<SaveAndLoadProxy>.Instance.SaveInt(SHOW_LEVEL_CHANGE_POPUP, 2);
        }
       
    }

    /// <summary>
    /// Starts from the known level and only checks indices at or above it. Level 3 with 1700 gets 4
    /// at i=3 (1000) and 5 at i=4 (1600), fails at i=5 (2400), and returns 5.
    /// </summary>
    int CalculateLevel(int level, float reputation)
    {
        for (int i = 0; i < m_ReputationPerLevel.Count; i++)
        {
            // if total reputation is larger than current level progress, level up + 1
            if (level <= i && reputation >= m_ReputationPerLevel[i])
            {
                level++;
            }
        }

        return level;
    }
    /// <summary>
    /// Walks down from the last index to 1. Level 5 dropping to 900 gets 4 at i=4 (1600) and 3 at
    /// i=3 (1000), fails at i=2 (500), and returns 3. Index 0 is never checked, so a level of 1 or
    /// more does not drop below 1 here.
    /// </summary>
    int CalculateLevelBackwards(int level, float reputation)
    {
        for (int i = m_ReputationPerLevel.Count - 1; i >= 1; i--)
        {
            if (level > i && reputation <= m_ReputationPerLevel[i])
            {
                level--;
            }
        }
        return level;
    }

    /// <summary>
    /// Shows reputation gained within the level over the level's width: level 5 with 2000 gives
    /// 400/800. 4:3 screens use UITools.ShortFormatNumber for shorter text.
    /// </summary>
    public string GetDisplayProgress()
    {
        if(m_PlayerLevel == MAX_LEVEL)
        {
            return LanguageManager.GetText("MAX_LEVEL").ToUpper();
        }

        if (GameManager.Instance.Is4by3())
        {
            string progressText = UITools.ShortFormatNumber((int)m_PlayerReputation - m_ReputationPerLevel[m_PlayerLevel - 1], false, 1000, 3) + "/" + UITools.ShortFormatNumber(m_ReputationPerLevel[m_PlayerLevel] - m_ReputationPerLevel[m_PlayerLevel - 1], false, 1000, 3);
            return progressText;
        }
        else
        {
            string progressText = ((int)m_PlayerReputation - m_ReputationPerLevel[m_PlayerLevel - 1]).ToString() + "/" + (m_ReputationPerLevel[m_PlayerLevel] - m_ReputationPerLevel[m_PlayerLevel - 1]).ToString();
            return progressText;
        }
    }

    /// <summary>
    /// Returns -1 at MAX_LEVEL; otherwise the reputation above the level's start, for example level
    /// 5 and 2000 gives 400.
    /// </summary>
    public int GetDisplayProgressByLevel(float reputation, int level)
    {
        if(level == MAX_LEVEL)
        {
            return -1;
        }

        return ((int)reputation - m_ReputationPerLevel[level - 1]);
    }

    /// <summary>
    /// Returns the width of a level, for example 800 for level 5, and -1 at MAX_LEVEL.
    /// </summary>
    public int GetDisplayTotalProgressByLevel(int level)
    {
        if(level == MAX_LEVEL)
        {
            return -1;
        }

        return (m_ReputationPerLevel[level] - m_ReputationPerLevel[level - 1]);
    }

    public int GetUserLevel()
    {
        return m_PlayerLevel;
    }
    
}
