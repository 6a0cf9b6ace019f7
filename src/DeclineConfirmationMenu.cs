/*
 * Confirmation popup shown before declining a friend request. Show takes the request item and its
 * accept and decline button objects and fills the prompt with the requester's name. Confirming
 * sends the decline to the backend and disables both buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DeclineConfirmationMenu : BaseMenu
{
    [SerializeField]
    Text m_Title;
    [SerializeField]
    Text m_ConfirmText;
    [SerializeField]
    Text m_LeftButtonText;
    [SerializeField]
    Text m_RightButtonText;

    FriendRequestItem m_FriendRequestItem;

    GameObject m_AcceptButtonGameObject;
    GameObject m_DeclineButtonGameObject;

    public override void Show(params object[] args)
    {
        if(args.Length > 0)
            m_FriendRequestItem = (FriendRequestItem) args[0];
        if(args.Length > 1)
            m_AcceptButtonGameObject = (GameObject) args[1];
        if(args.Length > 2)
            m_DeclineButtonGameObject = (GameObject) args[2];

        // Replaces the {name} token with the item's displayName. The item must have been supplied
        // in this Show or an earlier one.
        m_ConfirmText.text = LanguageManager.GetText("DECLINE_REQUEST").Replace("{name}", m_FriendRequestItem.displayName);

        base.Show(args);
        AnimateInFromCenter();
    }

    public override void Hide()
    {
        base.Hide();	
    }

    public void OnCancelClicked()
    {
        Hide();
    }

    public void OnDeclineClicked()
    {
        FriendRequestManager.Instance.BackendCompleteFriendRequest(m_FriendRequestItem.challengeId, false);
        // Makes the row's accept and decline buttons non-interactable. Both objects must have been
        // passed as the second and third arguments.
        m_AcceptButtonGameObject.GetComponent<Button>().interactable = false;
        m_DeclineButtonGameObject.GetComponent<Button>().interactable = false;
        Hide();
    }
}
