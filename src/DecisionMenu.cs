/*
 * Generic two-button confirmation popup. Show reads a DecisionMenuType from its first argument
 * and, for each type, fills the title, message and button labels and stores what each button does.
 * Clicking either button hides the popup first and then runs the stored action, so follow-up menus
 * such as the shop open after it has closed. Most types keep the left button as a plain dismiss
 * and point the right button at a shop tab, another menu or a game action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DecisionMenu : BaseMenu
{
    /// <summary>
    /// Public so other code can assign them, but Show overwrites both for every listed type. A type
    /// with no case keeps whatever the previous Show or a caller stored.
    /// </summary>
    public Action leftButtonAction;
    public Action rightButtonAction;

    public Text leftButtonText;
    public Text rightButtonText;
    public Text titleText;
    public Text messageText;

    /// <summary>
    /// The base show and the centre animation start before the arguments are read, so the texts
    /// change while the popup is already animating in.
    /// </summary>
    public override void Show(params object[] args)
    {
        base.Show(args);
        AnimateInFromCenter();

        // The first argument is required and must be a DecisionMenuType. An empty argument list
        // throws here, after the popup has already been shown.
        DecisionMenuType decisionMenuType = (DecisionMenuType) args[0];

        switch (decisionMenuType)
        {
            // The two chip-shortage cases share everything except the message key and open the
            // shop on its CHIPS tab.
            case DecisionMenuType.NOT_ENOUGH_CHIPS_STATUS_SYMBOL:
                titleText.text      = LanguageManager.GetText("NOT_ENOUGH_CHIPS_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText("NOT_ENOUGH_CHIPS_STATUS_SYMBOL");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

                rightButtonAction   = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsMenu");
                rightButtonText.text= LanguageManager.GetText("YES").ToUpper();
                break;
            case DecisionMenuType.NOT_ENOUGH_CHIPS_SLOTS:
                titleText.text      = LanguageManager.GetText("NOT_ENOUGH_CHIPS_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText("NOT_ENOUGH_CHIPS_SLOTS");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

                rightButtonAction   = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsMenu");
                rightButtonText.text= LanguageManager.GetText("YES").ToUpper();
                break;
            case DecisionMenuType.NOT_ENOUGH_TICKETS:
                titleText.text      = LanguageManager.GetText("NOT_ENOUGH_TICKETS_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText("NOT_ENOUGH_TICKETS_MESSAGE");
                
                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

                rightButtonAction   = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.TICKETS, "notEnoughTicketsMenu");
                rightButtonText.text= LanguageManager.GetText("YES").ToUpper();
                break;
            // Keys are built from the enum name. For example, TIP_NOT_ENOUGH_TICKETS gives
            // TIP_NOT_ENOUGH_TICKETS_TITLE and TIP_NOT_ENOUGH_TICKETS_MESSAGE, so renaming the
            // enum value requires matching text keys.
            case DecisionMenuType.TIP_NOT_ENOUGH_TICKETS:
                titleText.text      = LanguageManager.GetText(decisionMenuType + "_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText(decisionMenuType + "_MESSAGE");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

                rightButtonAction   = () => MenuManager.Instance.Show<NotoriousMenu>();
                rightButtonText.text= LanguageManager.GetText("YES").ToUpper();
                break;
            // Here the left button reads OK rather than NO, and the right button leads to
            // StatusSymbolMenu.
            case DecisionMenuType.NOT_ENOUGH_REPUTATION:
                titleText.text      = LanguageManager.GetText("NOT_HIGH_ENOUGH_LEVEL_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText("NOT_HIGH_ENOUGH_LEVEL_MESSAGE");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("OK").ToUpper();

                rightButtonAction   = () => MenuManager.Instance.Show<StatusSymbolMenu>();
                rightButtonText.text= LanguageManager.GetText("NOT_ENOUGH_REPUTATION_GET_ITEMS").ToUpper();
                break;
            case DecisionMenuType.TIP_NOT_ENOUGH_REPUTATION:
                titleText.text      = LanguageManager.GetText(decisionMenuType + "_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText(decisionMenuType + "_MESSAGE");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO").ToUpper();
                
                rightButtonAction   = () => MenuManager.Instance.Show<StatusSymbolMenu>();
                rightButtonText.text= LanguageManager.GetText("YES").ToUpper();
                break;
            // The title, the message and the right label are literal English strings rather than
            // LanguageManager lookups, so they are never translated; only the left label is looked
            // up.
            case DecisionMenuType.DO_SURVEY:
                titleText.text      = "SURVEY";
                messageText.text    = "Please help us to improve our game and give us some feedback about the game.";

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO THANKS").ToUpper();

                rightButtonAction   = () => Application.OpenURL(GameConfig.SURVEY_URL);
                rightButtonText.text= "DO SURVEY";
                break;
            case DecisionMenuType.RESET_PROGRESS:
                titleText.text      = LanguageManager.GetText("RESET_PROGRESS").ToUpper();
                messageText.text    = LanguageManager.GetText("RESET_PROGRESS_CONTENT");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

                // Runs only from the confirm button, and the button handlers hide the popup before
                // this save reset starts.
                rightButtonAction   = () => GameManager.Instance.ResetSave();
                rightButtonText.text= LanguageManager.GetText("RESET").ToUpper();

                break;
            case DecisionMenuType.STATUS_SYMBOL_WARNING:
                titleText.text      = LanguageManager.GetText("STATUS_SYMBOL_WARNING_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText("STATUS_SYMBOL_WARNING_SUBTITLE");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

                // Needs a StatusSymbolMenuItem as the second argument. The lambda captures args,
                // so the cast and the purchase happen only on click, and a missing or wrong
                // argument fails then rather than in Show.
                rightButtonAction   = () => ((StatusSymbolMenuItem) args[1]).BuyStatusSymbol();
                rightButtonText.text= LanguageManager.GetText("YES").ToUpper();
                break;
            case DecisionMenuType.NEW_AVATARS_INFO:
                titleText.text      = LanguageManager.GetText("NEW_AVATARS_INFO_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText("NEW_AVATARS_INFO_SUBTITLE");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

                // Opens SocialMenu on its Profile tab.
                rightButtonAction   = () => MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
                rightButtonText.text= LanguageManager.GetText("YES").ToUpper();
                break;
            case DecisionMenuType.FREE_CHIPS_DISABLED:
                titleText.text      = LanguageManager.GetText("FREE_CHIPS_DISABLED_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText("FREE_CHIPS_DISABLED_MESSAGE");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO_THANKS").ToUpper(); 

                // The shop opens on CHIPS, and the right label reuses the status-symbol button
                // key.
                rightButtonAction   = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "FreeChipsDisabled");
                rightButtonText.text= LanguageManager.GetText("NEW_STATUS_SYMBOL_AVAILABLE_BUTTON2").ToUpper();
                break;
            // The two blackjack cases share an OK dismiss and a BUY_MORE shop button, and differ
            // only in the message key and the string passed to ShopMenu.
            case DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK:
                titleText.text      = LanguageManager.GetText("NOT_ENOUGH_CHIPS_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText("NOT_ENOUGH_CHIPS_BLACKJACK");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("OK").ToUpper();

                rightButtonAction   = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsBlackjack");
                rightButtonText.text= LanguageManager.GetText("BUY_MORE").ToUpper();
                break;
            case DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK_SPLIT:
                titleText.text      = LanguageManager.GetText("NOT_ENOUGH_CHIPS_TITLE").ToUpper();
                messageText.text    = LanguageManager.GetText("NOT_ENOUGH_CHIPS_BLACKJACK_SPLIT");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("OK").ToUpper();

                rightButtonAction   = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsBlackjackSplit");
                rightButtonText.text= LanguageManager.GetText("BUY_MORE").ToUpper();
                break;
            case DecisionMenuType.GAME_FEEDBACK:
                titleText.text      = LanguageManager.GetText("FEEDBACK").ToUpper();
                messageText.text    = LanguageManager.GetText("FEEDBACK_IMPROVE_MESSAGE");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO_THANKS").ToUpper();

                // Records the feedback action before opening the email, so it is logged even if
                // opening the email throws.
                rightButtonAction   = () => 
                {
                    GameEvents.GameActionDone("Feedback_SendEmail");
                    GameManager.Instance.OpenFeedbackEmail();
                };

                rightButtonText.text = LanguageManager.GetText("SEND_EMAIL").ToUpper();
                break;
            // Logout happens only through the right button; the left button just hides the popup.
            case DecisionMenuType.BACKEND_LOGOUT:
                titleText.text      = LanguageManager.GetText("LOGOUT").ToUpper();
                messageText.text    = LanguageManager.GetText("BACKEND_LOGOUT_CONTENT");

                leftButtonAction    = Hide;
                leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

                // Runs three steps in order: asks the backend to delete the player, switches
                // backend authentication off, then runs the settings menu's logout.
                rightButtonAction   = () => 
                {
                    SocialManager.Instance.RequestDeletePlayer();
                    SocialManager.Instance.SetGameSparksAuthentication(false, true);
                    MenuManager.Instance.GetBottomMenu<SettingsMenu>().GetComponent<SettingsMenu>().Logout();
                };

                rightButtonText.text = LanguageManager.GetText("LOGOUT").ToUpper();
                break;
        }
    }

    /// <summary>
    /// Hides before invoking, so the action runs with this popup already closed. The null check
    /// allows the public field to have been cleared.
    /// </summary>
    public void LeftButtonClicked()
    {
        Hide();

        if(leftButtonAction != null)
            leftButtonAction();
    }

    /// <summary>
    /// Same order as the left button: hide first, then run the stored action if one is set.
    /// </summary>
    public void RightButtonClicked()
    {
        Hide();

        if(rightButtonAction != null)
            rightButtonAction();
    }
}
