using System;

/// <summary>
/// One timed objective: the ObjectivesConfig entry, and once activated a copy that also carries
/// its progress and end time (TimeManager RealTime seconds).
/// </summary>
[Serializable]
public class ObjectiveData
{
    public string id;
    public ObjectiveCountType countType;
    public ObjectiveType objectiveType;
    public ObjectiveGroup objectiveGroup;
    public string objectiveDesciptionKey;
    public int targetAmount;
    public int currentAmount;
    public ShopProductCurrencyType rewardType;
    public int rewardAmount;
    /// <summary>
    /// Seconds the objective runs once activated.
    /// </summary>
    public int duration;
    public int endTime;
}
