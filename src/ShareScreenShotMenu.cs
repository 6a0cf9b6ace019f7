/*
 * Runs a screenshot-sharing popup. Show sizes the image to a 4:3 or 16:9 box, then takes an
 * optional message and sprite from its arguments. OnClickShare either closes the popup and hands
 * both to ScreenShotManager, or asks for publish permission and leaves the popup open. Hide clears
 * the manager's open flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareScreenShotMenu : BaseMenu {
	[SerializeField] private Image m_ImageToShare;
	private string m_MessageText;

	private Vector2 vector16x9 = new Vector2(480, 270);
	private Vector2 vector4x3 = new Vector2(400, 300);

	public override void Show (params object [] args) {
		
		base.Show (args);

		if(GameManager.Instance.Is4by3()){
			m_ImageToShare.rectTransform.sizeDelta = vector4x3;
		} else {
			m_ImageToShare.rectTransform.sizeDelta = vector16x9;
		}

		if (args == null) {
			Debug.LogError ("ShareScreenShotMenu has no arguments");
			return;
		}
		if(args.Length>0) {
			m_MessageText = (string)args[0];
		}
		if(args.Length>1) {
			m_ImageToShare.sprite = (Sprite)args[1];
		}
	}

	public override void Hide () {

		Singleton<ScreenShotManager>.Instance.IsScreenshotMenuOpen = false;

		base.Hide();

	}

	public void OnClickShare(){
		if(Singleton<ScreenShotManager>.Instance.HasPublishPermissions()){
			Hide();
			Singleton<ScreenShotManager>.Instance.OnShareClicked(m_MessageText, m_ImageToShare.sprite);
		} else {
			Singleton<ScreenShotManager>.Instance.AskPublishPermissions();
		}
	}

}
