/*
 * Serializable shapes for saving a calendar: its id, each day's state, claim flag, region count
 * and objective, plus a separate entry for the final day.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CalendarSaveData
{
    public int id;
    public List<CalendarDaySaveData> days;
    public CalendarDaySaveData endDay;
}

[Serializable]
public class CalendarDaySaveData
{
    public CalendarDayState state;
    public bool claimed;
    public int completedInRegion;
    public CalendarObjective objective;
}
