/*
 * Collects a twelve-character friend code and sends it as a friend request. Show pops the panel
 * in, subscribes to the input field's change event and disables the send button. Each edit then
 * copies the text into a display label with spaces inserted, and enables the button once the code
 * reaches full length. Hide clears the field and drops the listeners, so edits are only tracked
 * while the menu is shown.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class AddFriendByCodeMenu : BaseMenu
{
    private const int m_FriendCodeLength = 12;

    [SerializeField] private InputField m_FriendsCode;
    [SerializeField] private Text m_ShownText;
    [SerializeField] private Button m_SendInviteButton;
    [SerializeField] private Image m_SendInviteButtonImage;
    [SerializeField] private Sprite m_ActiveButton;
    [SerializeField] private Sprite m_InActiveButton;

    private bool m_HasReachedMaxLength;
    
    public override void Show(params object[] args)
    {
        base.Show(args);
        AnimateInFromCenter();

        // Show adds a new listener each time, and the removal in Hide keeps listeners from piling
        // up across openings.
        m_FriendsCode.onValueChanged.AddListener(ignoredArgument => OnValueChanged());
        SetButtonState(false, m_InActiveButton);
    }

    public override void Hide()
    {
        // Clearing the text runs the change listener one last time while it is still attached,
        // which resets the caret and the button.
        m_FriendsCode.text = string.Empty;
        m_FriendsCode.onValueChanged.RemoveAllListeners();
        base.Hide();
    }

    public void OnClickSend()
    {
        // Entering the player's own code shows a message instead of sending a request, and the
        // menu closes either way.
        if (m_FriendsCode.text == FriendRequestManager.Instance.PlayerFriendCode)
        {
            MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText("INVITE_YOURSELF"));
        }
        else
        {
            FriendRequestManager.Instance.BackendSendFriendRequestByCode(m_FriendsCode.text);
        }
        Hide();
    }

    private void OnValueChanged()
    {
        if (m_FriendsCode.text.Length > 0)
            m_FriendsCode.caretWidth = 0;
        else
            m_FriendsCode.caretWidth = 1;
        
        m_ShownText.text = m_FriendsCode.text;
        // Example: for "ABCDEFGHIJ" the label becomes "ABCD EFGH IJ". The first insert shifts the
        // rest right by one, so the second space goes at index 9 rather than 8.
        if (m_FriendsCode.text.Length >= 5 && m_FriendsCode.text.Length <= 8)
            m_ShownText.text = m_ShownText.text.Insert(4, " ");
        else if (m_FriendsCode.text.Length >= 9 && m_FriendsCode.text.Length <= m_FriendCodeLength)
        {
            m_ShownText.text = m_ShownText.text.Insert(4, " ");
            m_ShownText.text = m_ShownText.text.Insert(9, " ");
        }

        if (m_FriendsCode.text.Length == m_FriendCodeLength && FriendRequestManager.Instance.FailedFriendRequestsSend < 3)
            SetButtonState(true, m_ActiveButton);
        // m_HasReachedMaxLength mirrors the button state, so the button is only turned off after
        // it was turned on and the code then drops below twelve characters.
        if (m_HasReachedMaxLength && m_FriendsCode.text.Length < m_FriendCodeLength)
            SetButtonState(false, m_InActiveButton);
    }

    private void SetButtonState(bool interactable, Sprite buttonSprite)
    {
        m_SendInviteButton.interactable = interactable;
        m_SendInviteButtonImage.sprite = buttonSprite;
        m_HasReachedMaxLength = interactable;
    }
}
