using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameSparks.Api.Requests;

/// <summary>
/// Notice screen that hides itself on tap and hands off to the HUD survey.
/// </summary>
public class BetaScreen : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Clicked()
    {
        // Hide first so the screen is already gone when the survey opens.
        gameObject.SetActive(false);
        HUD.Instance.SurveyClicked();
    }
}
