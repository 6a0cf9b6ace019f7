using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Root of the StartScreen scene: shows the logo while GameManager boots the managers, then moves
/// on: a saved poker, blackjack or slots session is taken up again, else the world map loads.
/// LogoStart and LogoEnd mark the first steps of the start-up funnel.
/// </summary>
public class StartScreen : MonoBehaviour
{
    public static event EventHandler LogoStart;
    public static event EventHandler LogoEnd;

    [SerializeField] private float m_LogoDuration = 2f;

    private void Start()
    {
        StartCoroutine(ShowLogo());
    }

    private IEnumerator ShowLogo()
    {
        if (LogoStart != null)
        {
            LogoStart(this, EventArgs.Empty);
        }

        yield return new WaitForSeconds(m_LogoDuration);

        Debug.Log("StartScreen; LogoEnd");
        if (LogoEnd != null)
        {
            LogoEnd(this, EventArgs.Empty);
        }

        if (!TournamentManager.Instance.StartSavedTournament())
        {
            SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
        }
    }
}
