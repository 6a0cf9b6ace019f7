using System;
using UnityEngine.UI;

/// <summary>
/// One-button notice: args are the title and the message. OnButtonClicked tells listeners that
/// the player has read it.
/// </summary>
public class MessageMenu : BaseMenu
{
    public static Action OnButtonClicked;

    public Text titleText;
    public Text messageText;

    public override void Show(params object[] args)
    {
        base.Show(args);
        AnimateInFromCenter();

        titleText.text = args.Length > 0 ? (string)args[0] : string.Empty;
        messageText.text = args.Length > 1 ? (string)args[1] : string.Empty;
    }

    /// <summary>
    /// The OK button.
    /// </summary>
    public void ButtonClicked()
    {
        SoundManager.Instance.PlaySound("ButtonClick");

        if (OnButtonClicked != null)
        {
            OnButtonClicked();
        }

        Hide();
    }
}
