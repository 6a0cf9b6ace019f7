/*
 * Displays a whole-number percentage, for example 42 as "42%", in the message text, then calls the
 * parameterless Show to reveal it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button Message
/// </summary>
[RequireComponent(typeof(Button))]
public class CalendarButtonMessage : ButtonMessage
{

    public void Show(int percentage)
    {
        _messageText.text = $"{percentage}%";
        
        Show();
    }
    
    private void Close(string obj)
    {
        gameObject.SetActive(false);
    }
    
    public override void OnClick()
    {
        base.OnClick();
    }
}
