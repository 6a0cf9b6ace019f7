/*
 * Holds one language's translated calendar title and special-day names, filled from JSON.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CalendarTranslation {

    public string title;
    public List<string> specialNames;
}
