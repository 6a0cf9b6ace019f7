using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Posts the share menu's screenshot to the player's Facebook photos. Posting
/// needs the publish permission, which is asked for separately from the read permissions of the
/// login, only when the player first shares.
/// </summary>
public class ScreenShotManager : Singleton<ScreenShotManager>
{
    private const string PUBLISH_PERMISSION = "publish_actions";

    /// <summary>Raised with whether the player could already publish when Share was tapped.</summary>
    public static Action<bool> OnFBShareClicked;
    /// <summary>Raised when the publish permission has been granted.</summary>
    public static Action OnFBShareLogin;
    public static Action OnFBShareUploaded;

    /// <summary>
    /// Whether the share menu is showing; ShareScreenShotMenu clears it when it hides.
    /// </summary>
    public bool IsScreenshotMenuOpen { get; set; }

    public bool HasPublishPermissions()
    {
        return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions.Contains(PUBLISH_PERMISSION);
    }

    public void AskPublishPermissions()
    {
        if (OnFBShareClicked != null)
        {
            OnFBShareClicked(false);
        }

        FB.LogInWithPublishPermissions(new List<string>() { PUBLISH_PERMISSION }, OnPublishLoginResult);
    }

    private void OnPublishLoginResult(ILoginResult result)
    {
        if (HasPublishPermissions())
        {
            if (OnFBShareLogin != null)
            {
                OnFBShareLogin();
            }
        }
        else
        {
            Debug.Log("ScreenShotManager; publish permission not granted; cancelled:" + result.Cancelled + ", error:" + result.Error);
        }
    }

    /// <summary>
    /// Uploads the image with the message as a photo of the player.
    /// </summary>
    public void OnShareClicked(string message, Sprite image)
    {
        if (OnFBShareClicked != null)
        {
            OnFBShareClicked(true);
        }

        WWWForm form = new WWWForm();
        form.AddBinaryData("image", image.texture.EncodeToPNG(), "screenshot.png");
        form.AddField("message", message ?? string.Empty);

        FB.API("me/photos", HttpMethod.POST, OnUploadResult, form);
    }

    private void OnUploadResult(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            GameEvents.Shared();
            if (OnFBShareUploaded != null)
            {
                OnFBShareUploaded();
            }
        }
        else
        {
            Debug.LogError("ScreenShotManager; upload failed: " + result.Error);
        }
    }
}
