/*
 * Shows a message whose title, text and button label come from Show's first three arguments, and
 * its button opens the store page for the build platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionLockMenu : BaseMenu
{
    public Text titleText;
    public Text messageText;
    public Text buttonText;

    public override void Show(params object[] args)
    {
        base.Show(args);

        // Null arguments are logged, leave the texts unchanged and skip the animate-in, after
        // base.Show has already run.
        if(args == null){
            Debug.LogError("VersionLockMenu has no arguments");
            return;
        }

        titleText.text = (string)args[0];
        messageText.text = (string)args[1];
        buttonText.text = (string)args[2];

        AnimateInFromCenter();
    }

    public void OnClickedButton(){
        string url = string.Empty;
        switch(GameManager.Instance.buildPlatform){
            case BuildPlatform.GooglePlay: url = GameConfig.PLAY_STORE_URL; break;
            case BuildPlatform.iOS: url = GameConfig.APP_STORE_URL; break;
            case BuildPlatform.Steam: url = GameConfig.STEAM_URL; break;
            case BuildPlatform.Gameroom: url = GameConfig.GAMEROOM_URL; break;
            // Platforms not listed fall back to the website address; an empty address opens
            // nothing.
            default: url = GameConfig.WEBSITE; break;
        }

        if(!string.IsNullOrEmpty(url)){
            Application.OpenURL(url);
        }
    }
}
