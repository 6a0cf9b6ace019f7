/*
 * Shows a sign-in/sign-out toggle for the game services, where the icon tint and the localized
 * label follow the signed-in state. Start sets the first look from GameServicesManager.instance
 * and subscribes to its static sign-in and sign-out events, which OnDestroy removes again. Clicks
 * are passed on to ToggleSignInOut.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GPGSSignInButton : MonoBehaviour
{
    public Color activeColor;
    public Image iconImg;
    public Text buttonText;

    private void Start()
    {
        GameServicesManager.GPGSSignedIn += OnSignedIn;
        GameServicesManager.GPGSSignedOut += OnSignedOut;

        // Depending on the scene order, the manager may not exist yet
        if (GameServicesManager.instance != null)
        {
            // When signed in, the button gets the active tint and the SIGN_OUT text; otherwise,
            // and when there is no manager, it gets a white icon and SIGN_IN.
            if (GameServicesManager.instance.signedIn)
            {
                iconImg.color = activeColor;
                buttonText.text = LanguageManager.GetText("SIGN_OUT");

            }
            else
            {
                iconImg.color = Color.white;
                buttonText.text = LanguageManager.GetText("SIGN_IN");
            }
        }
        else
        {
            iconImg.color = Color.white;
            buttonText.text = LanguageManager.GetText("SIGN_IN");
        }      
    }

    private void OnSignedOut(object sender, EventArgs e)
    {
        iconImg.color = Color.white;
        buttonText.text = LanguageManager.GetText("SIGN_IN");
    }

    private void OnSignedIn(object sender, EventArgs e)
    {
        iconImg.color = activeColor;
        buttonText.text = LanguageManager.GetText("SIGN_OUT");
    }

    private void OnDestroy()
    {
        GameServicesManager.GPGSSignedIn -= OnSignedIn;
        GameServicesManager.GPGSSignedOut -= OnSignedOut;
    }

    public void Clicked()
    {
        // With no manager the click does nothing; the visuals only change when an event reaches
        // OnSignedIn or OnSignedOut.
        if (GameServicesManager.instance != null)
        {
            // Call In/Out in GooglePlay/GameCenter
            GameServicesManager.instance.ToggleSignInOut();
        }
    }
}
