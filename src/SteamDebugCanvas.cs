/*
 * Keeps a persistent Text that shows every logged message on its own line, reached through a
 * static Instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SteamDebugCanvas : MonoBehaviour
{
	public static SteamDebugCanvas Instance;

	private string _message;
	public Text text;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

	private void Update ()
	{
        
	}

	public void Log(string message)
	{
		// The whole history is rebuilt into one string on each call, so the text only grows.
		_message += ("\n" + message);
		text.text = _message;
	}
}
