using UnityEngine;

/// <summary>
/// Bubble on a HUD shop button, e.g. telling that a dismissed offer now waits in the shop.
/// </summary>
public class ShopButtonMessage : ButtonMessage
{
    /// <summary>
    /// amount replaces "{amount}" in the message text; 0 leaves the text as it is.
    /// </summary>
    public void Show(ShopButtonMessageType type, int amount)
    {
        switch (type)
        {
            case ShopButtonMessageType.OFFER_ADDED:
                _titleText.text = LanguageManager.GetText("OFFER_ADDED").ToUpper();
                _messageText.text = LanguageManager.GetText("OFFER_ADDED_MESSAGE");
                break;
        }

        if (amount > 0)
        {
            _messageText.text = _messageText.text.Replace("{amount}", amount.ToString());
        }

        Show();
    }
}
