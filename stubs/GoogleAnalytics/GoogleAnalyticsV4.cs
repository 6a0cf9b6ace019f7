// Stand-in for Google Analytics for Unity: screens are accepted and dropped.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(string title)
    {
    }
}
