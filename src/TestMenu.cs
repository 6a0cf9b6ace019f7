/*
 * Logs its first two arguments and activates its object; Show needs at least two arguments.
 */
using EasySteamLeaderboard;
using UnityEngine;

public class TestMenu : BaseMenu
{
    public override void Show(params object[] args){
        Debug.Log("TestMenu Show arg1= " + args[0] + " arg2= " + args[1]);
        gameObject.SetActive(true);
    }
}
