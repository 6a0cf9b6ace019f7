/*
 * Calendar reward configuration: per-entry chest lists, an end reward list and an all-claims
 * reward string.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RewardsSettings {

    //JSON PARAMS
    public List<ChestList> rewards;
    public List<IxdeTo.PokerWorld.Chests.Reward> endReward;
    public string allClaimsReward;
}

/// <summary>
/// Wraps a list so that a list of lists can be read, which JsonUtility cannot do directly.
/// </summary>
[System.Serializable]
public class ChestList {
    public List<IxdeTo.PokerWorld.Chests.Reward> chests;
}
