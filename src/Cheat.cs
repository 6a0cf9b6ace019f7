/*
 * Toggles a cheat panel and keeps its button label in step with the panel's state. RestartMatch
 * stops the running PokerController and reloads the Poker scene.
 */
using UnityEngine;

public class Cheat : MonoBehaviour
{
	public GameObject cheatPanel;

	public void CheatClicked()
	{
		cheatPanel.SetActive(!cheatPanel.activeSelf);
		HandleButton();
	}
    // Use this for initialization
    void Start()
    {
        cheatPanel.SetActive(false);
        HandleButton();
	}

	void HandleButton()
	{
		if (cheatPanel.activeSelf)
		{
			GetComponentInChildren<UnityEngine.UI.Text>().text = "Hide Cheats";
		}
		else
		{
			GetComponentInChildren<UnityEngine.UI.Text>().text = "Show Cheats";
		}
	}
    // Update is called once per frame
    void Update()
    {

    }

	public void RestartMatch()
	{
		FindObjectOfType<PokerController>().StopPoker();
		SceneLoader.Instance.LoadScene("Poker");
	}
}
