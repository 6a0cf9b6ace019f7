/*
 * Bundles the data for one personal message popup, which PersonalMessageManager passes field by
 * field to PersonalMessageMenu; messageKey also identifies the message for the queue's duplicate
 * check.
 */
using System;

[Serializable]
public class PersonalMessageParams
{
    public PersonalMessageType type;
    public string messageKey;
    public NotoriousPlayer notPlayer;
    public string leftButtonText;
    public string rightButtonText;
    public Action leftButton;
    public Action rightButton;
    public string cityId;
    public Action messageButton; //first button (on every personalmessage)
    public Action closeButton;

    /// <summary>
    /// Only type and messageKey are required; texts default to empty strings, and notPlayer and
    /// actions default to null. The right button parameters come before the left ones.
    /// </summary>
    public PersonalMessageParams(PersonalMessageType _type, string _messageKey, NotoriousPlayer _notPlayer = null, string _rightButtonText = "", Action _rightButton = null, string _leftButtonText = "", Action _leftButton = null, string _cityId = "", Action _messageButton = null, Action _closeButton = null)
    {
        type = _type;
        messageKey = _messageKey;
        notPlayer = _notPlayer;
        leftButtonText = _leftButtonText;
        rightButtonText = _rightButtonText;
        leftButton = _leftButton;
        rightButton = _rightButton;
        cityId = _cityId;
        messageButton = _messageButton;
        closeButton = _closeButton;
    }
}
