/*
 * Confirms buying a status symbol. Show stores the StatusSymbolInfo from args[0] and fills the
 * icon, name, price and reputation texts; the yes button hands that same info to
 * StatusSymbolManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusSymbolConfirmationMenu : BaseMenu 
{
    private StatusSymbolInfo _info;
    
    public Image iconImage;
    public Text statusPointsText;
    public Text subTitleText;
    public Text titleText;

    
    public override void Show(params object[] args)
    {
        base.Show(args);
        
        _info = (StatusSymbolInfo)args[0];
        
        iconImage.sprite = SpriteLibrary.GetSprite(_info.id);
        titleText.text = LanguageManager.GetText((object)_info.type);
        subTitleText.text = LanguageManager.GetText("STATUS_BUY", LanguageManager.GetText((object)_info.type), _info.chips.ToString());
        // Example: a reputation of 50 gives "+50 " plus the upper-cased reputation label.
        statusPointsText.text = "+" + _info.reputation + " " + LanguageManager.GetText("REPUTATION").ToUpper();
    }

    public void OnYesClicked()
    {
        // The menu hides before ownership is processed; _info still holds the value from the last
        // Show.
        Hide();
        StatusSymbolManager.Instance.OwnStatusSymbol(_info);
    }
    
}
