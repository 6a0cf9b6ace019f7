/*
 * Persisted anti-cheat state: cooldown end, ban flag, pending detection and a banned-time value.
 */
using UnityEngine;

[System.Serializable]
public class DetectionData 
{
    public long cooldownEndTime = 0;
    public int realtimeWhenBanned = 0;
    public bool detectionFound = false;
    public bool playerIsBanned = false;
}
