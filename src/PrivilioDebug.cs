/*
 * Appends messages to one on-screen Text through a static instance set in Awake. When no instance
 * exists, messages go to Unity's console log instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivilioDebug : MonoBehaviour
{
    public static PrivilioDebug instance;
    [SerializeField] private Text field;

    private void Awake()
    {
        instance = this;
    }

    public static void Log(string message)
    {
        if (instance == null)
        {
            Debug.Log(message);
            return;
        }

        instance.field.text += "\n" + message;
    }
}
