using System;
using System.Collections.Generic;

/// <summary>
/// Remote settings for seasonal bots (key SEASONAL_BOTS): when they appear, how likely they join a
/// table and which avatars they use. Times are strings read with DateTime.Parse.
/// </summary>
[Serializable]
public class SeasonalBotsData
{
    public Season season;
    public string startTime;
    public string endTime;
    public float joinTablePercentage;
    public bool scaleByTableSize;
    public List<Avatar> avatars;
}
