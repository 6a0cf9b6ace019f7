/*
 * Keeps its game object active only while the most recently loaded scene is named "Poker", and
 * deactivates it after any other scene load. The handler is removed when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DisableOnScene : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        SceneManager.sceneLoaded += OnSceneLoaded;
	}

    private void OnDestroy ()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
	
    /// <summary>
    /// Additive loads also raise sceneLoaded, so loading any other scene additively hides the
    /// object even while "Poker" is still open.
    /// </summary>
    private void OnSceneLoaded (Scene arg0, LoadSceneMode arg1) {
        if (arg0.name == "Poker")
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
