/*
 * A pop-up that tells the player about incoming friend requests or new friends, then opens the
 * matching social tab when tapped. Show stores the message type and fills the title and body from
 * localized text. OnClick reads that stored type to pick the tab. While the object is enabled,
 * opening any menu deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendInviteMessage : ButtonMessage
{
    [SerializeField]
    private Button m_FriendInviteButton;
    
    private FriendInviteMessageType m_FriendInviteMessageType;
    
    /// <summary>
    /// The subscription is tied to enabled state, so only a visible message reacts to a menu
    /// opening, and OnDisable removes it again.
    /// </summary>
    private void OnEnable()
    {
        BaseMenu.OnMenuOpened += Close;
    }
    
    private void OnDisable()
    {
        BaseMenu.OnMenuOpened -= Close;
    }

    /// <summary>
    /// If friendRequests is zero or negative, the title is still set but the message text keeps
    /// whatever it held before.
    /// </summary>
    public void Show(FriendInviteMessageType type, int friendRequests, string friendName)
    {
        Show();
        
        m_FriendInviteMessageType = type;
        
        switch (type)
        {
            case FriendInviteMessageType.FRIEND_INVITE_RECEIVED:
                _titleText.text = LanguageManager.GetText("INVITE_RECEIVED").ToUpper();
                if (friendRequests == 1)
                {
                    _messageText.text = LanguageManager.GetText("INVITE_RECEIVED_CONTENT").Replace("{name}","<b>" + friendName + "</b>");
                }
                else if(friendRequests > 1)
                {
                    _messageText.text = LanguageManager.GetText("INVITE_RECEIVED_CONTENT_2").Replace("{amount}", friendRequests + string.Empty);
                }
                GameEvents.GameActionDone("friendRequest_messageInviteReceived");
                break;
            
            case FriendInviteMessageType.FRIEND_INCREASED:
                _titleText.text = LanguageManager.GetText("NEW_FRIENDS").ToUpper();
                _messageText.text = LanguageManager.GetText("NEW_FRIENDS_CONTENT");
                GameEvents.GameActionDone("friendRequest_messageFriendListIncreased");
                break;
        }

    }
    
    /// <summary>
    /// The menu identifier passed by the event is ignored; any opened menu closes the message.
    /// </summary>
    private void Close(string obj)
    {
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Requires Show to have run first, since the stored type picks between the Requests and
    /// Friends tabs.
    /// </summary>
    public override void OnClick()
    {
        base.OnClick();
        
        switch (m_FriendInviteMessageType)
        {
            case FriendInviteMessageType.FRIEND_INVITE_RECEIVED:
                MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Requests);
                break;
            
            case FriendInviteMessageType.FRIEND_INCREASED:
                MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Friends);
                break;
        }
        
        Hide(true);
    }
}
