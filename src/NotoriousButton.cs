/*
 * Shows the button's red dot only when the player just above the user in NotoriousList is
 * AVAILABLE. The check reruns when the world scene loads, a spot or cluster is completed, or a
 * status symbol is bought. Clicking the button opens the notorious menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NotoriousButton : MonoBehaviour
{
    public GameObject redDot;

    void Awake()
    {
        // These are static events, so each subscription here is removed in OnDestroy to stop them
        // calling into a destroyed button.
        SceneManager.sceneLoaded += OnSceneLoaded;
        MapEvents.OnSpotCompleted += OnSpotCompleted;
        // Cluster completion shares the spot handler, which ignores its argument.
        MapEvents.OnClusterCompleted += OnSpotCompleted;
        GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        MapEvents.OnSpotCompleted -= OnSpotCompleted;
        MapEvents.OnClusterCompleted -= OnSpotCompleted;
        GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
    }


    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        if (arg0.name == SceneNames.WORLD_SCENE)
        {
            CheckChallenge();
        }
    }

    void OnStatusSymbolBought(StatusSymbolInfo obj)
    {
        CheckChallenge();
    }

    void OnSpotCompleted(Spot spot)
    {
        CheckChallenge();
    }

    void CheckChallenge()
    {
        // When the list is missing, the dot is hidden and an error is logged.
        if (NotoriousList.Instance == null)
        {
            Debug.LogError("[NotoriousButton.cs] NotoriousList.Instance == null");
            redDot.gameObject.SetActive(false);
        }
        else if (NotoriousList.Instance.GetPlayerState(NotoriousList.Instance.GetPlayerAboveUser()) == NotoriousPlayerState.AVAILABLE)
            redDot.gameObject.SetActive(true);
        else
            redDot.gameObject.SetActive(false);
    }

    public void Clicked()
    {
        MenuManager.Instance.Show("NotoriousMenu", new object[0]);
    }
}
