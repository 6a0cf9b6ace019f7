/*
 * Serializable message data: text or key, player index, action name and shown flag; MessageAction
 * holds action-name constants.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[System.Serializable]
public class MessageObject
{
    public string message;
    public string messageKey;
    public int playerIndex;
    public string action;
    public bool shown;
}

public class MessageAction
{
    public const string NOTORIOUS_MENU = "notoriousMenu";
    public const string STATUSSYMBOL_MENU = "statusSymbolMenu";
}
