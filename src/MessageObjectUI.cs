/*
 * Renders one message row: the sender's avatar and name, the localized message text and an
 * optional call-to-action button. A MessageObject record keeps the message key, the sender index
 * and the action. That record lets the row rebuild its text when the language changes and hide the
 * button once the linked spot is completed. Awake subscribes to both events and OnDestroy removes
 * them. Clicking the button closes the message center and opens a menu or clicks a map spot,
 * depending on the stored action.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class MessageObjectUI : MonoBehaviour 
{	
	public NotoriousPlayer playerReference;	
	public Image avatar;
	public Text messageText;
	public Button callToActionButton;
	public Image laurel;
	public Image border;

	/// <summary>
	/// Copies messageData.shown. OnEnable uses it to dim rows that were already seen while newer
	/// messages are waiting.
	/// </summary>
	internal bool shown;

	/// <summary>
	/// Created on first use by SetPlayer, SetMessageText or LinkCallToAction, so any of them can be
	/// called first; Shown and Clicked expect it to exist.
	/// </summary>
	internal MessageObject messageData;

	public CanvasGroup alphaGroup;

	void Awake()
	{
		MapEvents.OnSpotCompleted += SpotCompleted;
		LanguageManager.OnLanguageChanged += LanguageChanged;
	}

	void OnDestroy()
	{
		MapEvents.OnSpotCompleted -= SpotCompleted;
		LanguageManager.OnLanguageChanged -= LanguageChanged;
	}

	private void LanguageChanged()
	{
		// SetMessageText rebuilds the text from the name upward, so reapplying it replaces the old
		// translation instead of appending a second one.
		if(messageData != null)
		{
			SetMessageText(messageData.messageKey, messageData.playerIndex);
		}
	}

	private void SpotCompleted(Spot spot)
	{
		if(messageData != null)
		{		
			// For spot actions the stored action is a spot id. Completing that spot therefore
			// removes the button.
			if(messageData.action == spot.spotId)
			{
				DisableButton();
			}
		}
	}

	/// <summary>
	/// A non-negative index uses that list player, one name color and the player's small laurel. A
	/// negative index uses the buddy, another color and hides the laurel. The text is overwritten
	/// with the bold name only, which is why SetMessageText appends after calling this.
	/// </summary>
	public void SetPlayer(int playerIndex)
	{	
		NotoriousPlayer notPlayer = null;
		string colorHex = "";

		if(playerIndex >= 0)
		{
			notPlayer = NotoriousList.Instance.GetPlayer(playerIndex);
			colorHex = "#FFDD69FF";
			laurel.sprite = NotoriousList.Instance.GetSmallLaurelForIndex(playerIndex);
		}
		else
		{
			notPlayer = Singleton<BuddyManager>.Instance.buddy;
			colorHex = "#51AEFAFF";
			laurel.gameObject.SetActive(false);
		}
					
		avatar.sprite = notPlayer.avatar;
		messageText.text = "<color="+ colorHex + "><b>" + notPlayer.playerName + "</b></color>";

		if(messageData == null)
		{
			messageData = new MessageObject();
		}

		// Stores the chosen player's own list position rather than the argument. For the buddy,
		// this is whatever notoriousListPosition the buddy carries.
		messageData.playerIndex = notPlayer.notoriousListPosition;
	}

	/// <summary>
	/// The result reads "name - message". The key goes through LanguageManager.GetText even when
	/// SetMessageWithObject passes plain message text in its place.
	/// </summary>
	public void SetMessageText(string messageKey, int playerIndex)
	{				
		SetPlayer(playerIndex);
		string message = LanguageManager.GetText(messageKey);

		messageText.text += " - " + message;

		if(messageData == null)
		{
			messageData = new MessageObject();
		}

		messageData.messageKey = messageKey;
	}
	
	public void LinkCallToAction(string action)
	{
		if(string.IsNullOrEmpty(action))
		{
			DisableButton();
		}
		else
		{
			if(messageData == null)
			{
				messageData = new MessageObject();
			}

			messageData.action = action;

			// Clearing the listeners first keeps repeated links from stacking several Clicked
			// handlers on one button.
			callToActionButton.onClick.RemoveAllListeners();
			callToActionButton.onClick.AddListener(() => { Clicked(); });
			callToActionButton.gameObject.SetActive(true);
		}
	}

	void OnEnable()
	{
		if(messageData != null)
		{		
			// The two menu actions are not spot ids, so only spot actions are looked up. This
			// catches spots that were completed before this row was enabled.
			if(messageData.action != "notoriousMenu" && messageData.action != "statusSymbolMenu" && !string.IsNullOrEmpty(messageData.action))
			{
				Spot spot = WorldManager.Instance.GetSpot(messageData.action);

				if(spot.state == SpotState.Completed)
				{		
					DisableButton();
				}
			}
		}	

		// The row shows at half opacity only if it was seen and unread messages exist; otherwise
		// it shows at full opacity.
		if (MessageCenterMenu.Instance.newMessages > 0 && shown)
		{
			alphaGroup.alpha = 0.5f;
		}
		else
		{
			alphaGroup.alpha = 1;
		}
	}

	internal void Shown()
	{
		messageData.shown = true;
		shown = true;
	}

	public void Clicked()
	{
		// Checks the action first, so a row without an action does not close the message center.
		if(string.IsNullOrEmpty(messageData.action))
			return;

		MessageCenterMenu.Instance.Hide();

		switch (messageData.action)
		{
			case "notoriousMenu":
				MenuManager.Instance.Show<NotoriousMenu>();
				break;
			case "statusSymbolMenu":
				MenuManager.Instance.Show<StatusSymbolMenu>();
				break;
			default:
				Spot spot = WorldManager.Instance.GetSpot(messageData.action);
				spot.ClickedSpot();
				break;
		}
	}

	public void DisableButton()
	{
		callToActionButton.onClick.RemoveAllListeners();
		callToActionButton.gameObject.SetActive(false);
	}	

	/// <summary>
	/// SetMessageText runs before shown is copied, because it guarantees messageData exists. A
	/// missing action hides the button rather than leaving a previous one linked.
	/// </summary>
	public void SetMessageWithObject(MessageObject messageObject)
	{		
		if(!string.IsNullOrEmpty(messageObject.messageKey))
		{	
			SetMessageText(messageObject.messageKey, messageObject.playerIndex);		
		}
		else
		{		
			SetMessageText(messageObject.message, messageObject.playerIndex);	
		}
		
		shown = messageObject.shown;
		messageData.shown = shown;
			
		if(!string.IsNullOrEmpty(messageObject.action))
		{
			LinkCallToAction(messageObject.action);
		}
		else
		{
			DisableButton();
		}
	}
}
