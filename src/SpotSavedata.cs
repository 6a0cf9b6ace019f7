using System;

/// <summary>
/// The spot part of a saved poker match, enough to rebuild MatchManager's current spot on resume.
/// </summary>
[Serializable]
public class SpotSavedata
{
    public string spotId;
    public SpotType spotType;
    public SpotData data;
    public ClusterID clusterId;
}
