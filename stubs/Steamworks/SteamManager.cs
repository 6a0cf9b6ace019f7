// Stand-in for Steamworks.NET's SteamManager component: Steam is not running, so it is never initialised.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return false; }
    }
}
