using System;

[Serializable]
public class SpotData
{
    /// <summary>
    /// Lower is better: 1 is gold, 2 silver and 3 bronze.
    /// </summary>
    public int finishedAtPosition; // the highest finished position at the spot
    public bool sentClusterComet; // whether the player has received the cluster comet reward yet
}
