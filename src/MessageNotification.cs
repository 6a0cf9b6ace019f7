/*
 * Fills a notification from positional arguments (avatar at 0, player at 1, text at 2, action at
 * 4) as one colored rich-text line, and on click opens the spot named by the stored action or,
 * with no action, the message center.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessageNotification : NotificationMenu
{
	public Image avatar;
	public Color notoriousColor;
	public Color buddyColor;
	public GameObject actionObj;
	public Text actionText;
	string action;

	public override void Show(params object [] args){
		base.Show(args);

		NotoriousPlayer player = (NotoriousPlayer)args[1];
		string msg = (string)args[2];
		action = (string)args[4];

		if(!string.IsNullOrEmpty(action)){
			actionObj.SetActive(true);
			actionText.text = LanguageManager.GetText("PLAY").ToLower();
		}else{
			actionObj.SetActive(false);
		}

		// message
		string color = string.Empty;

		if(string.IsNullOrEmpty(player.spotId)){
			color = "#51AEFAFF";
		}else{
			color = "#FFDD69FF";
		}

		if((player.playerName + " - " + msg).Length > maxMessageLength){
			// Keeps maxMessageLength minus the name length in characters, clamped to
			// 0..msg.Length, then adds "..."; with a limit of 20 and a 3-letter name, 17
			// characters of the message remain.
			msg = msg.Substring(0, Mathf.Clamp(maxMessageLength - player.playerName.Length, 0, msg.Length)) + "...";
		}

		message.text = "<color="+color+"><b>" + player.playerName + " </b></color> - "+msg;

		// avatar
		Sprite avatarSprite = (Sprite)args[0];
		avatar.sprite = avatarSprite;
	}

	protected override void OnClick(){

		if(!string.IsNullOrEmpty(action)){
			Spot spot = WorldManager.Instance.GetSpot(action);
			if(spot != null){
				spot.ClickedSpot();
			}
		}else{
			// open message center
			MenuManager.Instance.Show<MessageCenterMenu>();
		}
	}
}
