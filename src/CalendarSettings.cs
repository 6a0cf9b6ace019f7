using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Filled from the calendar JSON by field name: renaming a public field stops that key from loading
/// and leaves the field at its default.
/// </summary>
[System.Serializable]
public class CalendarSettings {

    //JSON PARAMS
    public int id;
    public string title;
    public string startTime;
    public string endTime;
    public string baseURL;
    public string rewardsURL;
    public List<string> borderImages;   //Special days border from 0/mon to last day of the week
    public List<string> specialImages;    //Special days background
    public List<string> specialNames;
    public List<int> specialIndex;
    public string chestAtlasURL;
    public string chipsImageURL;
    public string topImageURL;
    public string specialImageFinalDay; //Background image of final day
    public string titleColor;
    public string activeDayColor;   //Active days (Days not started yet)
    public string activeDayBgColor; //Active days bg image color
    public string standardDayBgColor;   //Standard days
    public string weekendDayBgColor;    //Weekend days
    public string festiveDayBgColor;    //Festive days
    public string missedDayBgColor; //Missed days
    public string standardDayFillColor;
    public string weekendDayFillColor;
    public string festiveDayFillColor;
}
