using System;
using UnityEngine;

/// <summary>
/// A rival of the World Top-10 ("notorious") list, or the buddy, who uses the same shape. The
/// rival plays at its own spot and joins other tables by chance.
/// </summary>
[Serializable]
public class NotoriousPlayer
{
    public string playerName;
    public Sprite avatar;
    public int level;
    public PlayerTypes PlayerType;
    public string spotId;
    /// <summary>
    /// 0-based rank, set by NotoriousList from the list order.
    /// </summary>
    public int notoriousListPosition;
    /// <summary>
    /// Chance (0..100) to join a table, per cluster (ClusterID - 1).
    /// </summary>
    public int[] percentagePerCluster = new int[0];
    public ChallengeRequirement challengeRequirement = new ChallengeRequirement();
    public bool lockedByBeta;
}
