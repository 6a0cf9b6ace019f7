/*
 * JSON list of calendar objectives, each one complete once its progress reaches its target.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectivesSettings {
    public List<CalendarObjective> objectives;
}

[System.Serializable]
public class CalendarObjective {
    public CalendarObjectiveType type;
    public int target;
    public int progress;

    public bool completed {
        get {
            // Target 5 counts progress 5 as complete; a target of 0 is complete from the start.
            return this.progress >= this.target;
        }
    }
}
