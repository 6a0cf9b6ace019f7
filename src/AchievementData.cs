/*
 * A serializable achievement entry tracks progress against a target, card and hand-value criteria
 * and three separate id strings; AchievementData holds a list of such entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class AchievementInfo
{
    public AchievementType type;
    public long progress;
    public long target;
    public bool completed;
    public string spotId;
    public List<CardInfo> cards;
    public bool offSuit;
    public bool offValue;
    public bool useHandValue;
    public HandValue handValue;
    public string GPGS_id;
    public string steam_id;
    public string GC_id;
}

public class AchievementData
{
    public List<AchievementInfo> achievementInfo;
    public bool existingChecked;
}
