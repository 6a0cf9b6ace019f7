/*
 * Appends each message to the system clipboard, adding a newline first once it holds text.
 */
using UnityEngine;

class Logger
{
    public static void Log(string message)
    {
        if (GUIUtility.systemCopyBuffer != string.Empty)
        {
            GUIUtility.systemCopyBuffer = GUIUtility.systemCopyBuffer + "\n" + message;
        }
        else
        {
            GUIUtility.systemCopyBuffer += message;
        }
    }
}
