/*
 * Shows the player's friend code as three groups of four characters and copies the ungrouped code
 * to the clipboard on request. The text is cleared on hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendCodeMenu : BaseMenu
{
    [SerializeField]
	Text m_FriendCodeText;

	public override void Show(params object[] args)
	{
        base.Show(args);
		
        m_FriendCodeText.text = FriendRequestManager.Instance.PlayerFriendCode;
        // Assumes a code of at least 12 characters, otherwise Substring throws. For example,
        // ABCD1234WXYZ displays as ABCD 1234 WXYZ, and any characters after the twelfth are
        // dropped.
        string resultText1 = m_FriendCodeText.text.Substring(0, 4);
        string resultText2 = m_FriendCodeText.text.Substring(4, 4);
        string resultText3 = m_FriendCodeText.text.Substring(8, 4);

        m_FriendCodeText.text = resultText1 + " " + resultText2 + " " + resultText3;
            
        AnimateInFromCenter();
	}

	public override void Hide()
	{
        m_FriendCodeText.text = string.Empty;
        base.Hide();			
    }

    public void OnCopyClicked()
    {
        UniClipboard.SetText(FriendRequestManager.Instance.PlayerFriendCode);
    }

    private void CopyToClipboard(string s)
    {
        TextEditor TE = new TextEditor();
        TE.text = s;
        TE.SelectAll();
        TE.Copy();
    }

    public void OnCloseClicked()
    {
        Hide();
    }
}
