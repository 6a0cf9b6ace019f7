/*
 * Serializable bundle of the reputation before and after a change plus a level, set by the
 * constructor and passed around as one value.
 */
using UnityEngine;

[System.Serializable]
public class LevelUIData {

    public float oldReputation;
    public float newReputation;
    public int currentLevel;

    public LevelUIData(float oldReputation, float newReputation, int currentLevel)
    {
        this.oldReputation = oldReputation;
        this.newReputation = newReputation;
        this.currentLevel = currentLevel;
    }
}
