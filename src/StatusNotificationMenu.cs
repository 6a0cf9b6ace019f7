/// <summary>
/// Shows a status symbol notification whose kind comes from args[0] as a StatusNotificationType.
/// For CATEGORYUNLOCK, args[1] is a StatusSymbolCategory whose type name fills the message. For
/// ITEMAVAILABLE, args[1] is a StatusSymbolInfo whose chips value fills the message. Both cases
/// pass an upper-cased title to ShowTexts after base.Show; any other type sets no texts. Clicking
/// opens StatusSymbolMenu, which clears queued notifications of this type.
/// </summary>
public class StatusNotificationMenu : NotificationMenu {
    public override void Show(params object[] args)
    {
        base.Show(args);

        var statusType = (StatusNotificationType) args[0];

        string titleString = string.Empty;
        string subTitleString = string.Empty;

        switch (statusType)
        {
            case StatusNotificationType.CATEGORYUNLOCK:
            {
                var category = (StatusSymbolCategory) args[1];

                titleString = LanguageManager.GetText("NEW_STATUS_SYMBOL_CATEGORY_TITLE").ToUpper();
                subTitleString = LanguageManager.GetText("NEW_STATUS_SYMBOL_CATEGORY_MESSAGE")
                    .Replace("{categoryName}", category.type.ToString());
                
                ShowTexts(titleString, subTitleString);
                break;
            }
            case StatusNotificationType.ITEMAVAILABLE:
            {
                var info = (StatusSymbolInfo) args[1];

                titleString = LanguageManager.GetText("NEW_STATUS_SYMBOL_AVAILABLE_TITLE").ToUpper();
                subTitleString = LanguageManager.GetText("NEW_STATUS_SYMBOL_AVAILABLE_MESSAGE")
                    .Replace("{item}", "RING")
                    .Replace("{chipsAmount}", info.chips.ToString());
                ShowTexts(titleString, subTitleString);
                break;
            }
        }
    }

    protected override void OnClick()
    {
        MenuManager.Instance.Show<StatusSymbolMenu>();
    }
}
