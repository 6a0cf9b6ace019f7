/*
 * Sign-in prompt for game services. Show fills a localized title and message, and the sign-in
 * button hides the popup and toggles sign-in through GameServicesManager when an instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class GooglePlayStoreSignInMenu : BaseMenu
{
    [SerializeField]
	Text titleText;
    [SerializeField]
    Text messageText;

	public override void Show(params object[] args)
	{
        base.Show(args);


        titleText.text      = LanguageManager.GetText("GOOGLE_PLAY").ToUpper();
        // The {a} and {l} tokens become the lower-cased achievements and leaderboards words,
        // wrapped in bold rich-text tags.
        messageText.text    = LanguageManager.GetText("SIGN_IN_WITH_GOOGLE").Replace("{a}", "<b>" + LanguageManager.GetText("ACHIEVEMENTS").ToLower() + "</b>").Replace("{l}", "<b>" + LanguageManager.GetText("LEADERBOARDS").ToLower() + "</b>");

        AnimateInFromCenter();
	}

	public override void Hide()
	{
        base.Hide();	
	}

    public void OnClickExit()
    {
        Hide();
    }

    public void OnClickSignIn()
    {
        Hide();

        //google sign in
        if(GameServicesManager.instance != null)
        {
            GameServicesManager.instance.ToggleSignInOut();
        }
    }
}
