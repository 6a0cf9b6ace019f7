/*
 * Fills one row of the notorious ranking with avatar, name, laurel, the rival's latest message,
 * ticket reward and an animated separator line. Most extras appear only when the active scene is
 * SceneNames.WORLD_SCENE: the message, the real ticket reward, the line and click handling. The
 * user's own row is found by comparing the shown name with the localized "YOU" text. Clicking
 * another player's row closes the NotoriousMenu and clicks that player's spot.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class NotoriousBar : MonoBehaviour 
{
	public Image laurel;
	public Image avatar;	
	public Text playerName;
	public Image border;
	public Button challengeButton;
	public TicketRewardImages ticketRewardImages;

	[Space]
	public GameObject messageHolder;
	public Text message;
	public GameObject line;

	[Space]
	public Color notoriousColor;
	public Color userColor;

	/// <summary>
	/// Index into NotoriousList. When it is negative, the row shows no message, a ticket reward of
	/// 0 and has no spot to open.
	/// </summary>
	public int notoriousIndex;

	public bool isLastInList;

	/// <summary>
	/// Set in UpdateInfo by a case-insensitive name comparison. Clicked ignores the user's own row.
	/// </summary>
	bool _isUser;

	public void UpdateInfo(int placement, int notoriousIndex, Sprite avatarSprite, string name)
	{
		ShowContent(true);

		this.notoriousIndex = notoriousIndex;

		avatar.sprite = avatarSprite;		
		playerName.text = "<b>" + name + "</b>";

		messageHolder.SetActive(false);
		line.SetActive(false);

		_isUser = name.ToUpper() == LanguageManager.GetText("YOU").ToUpper();

		Color laurelColor = !_isUser ? notoriousColor : userColor;
		playerName.color = laurelColor;
		laurel.color = laurelColor;

		// Placements 1 to 10 get laurels[placement - 1]; for example, placement 1 uses laurels[0].
		// Placements above 10 get no laurel.
		if(placement > 10)
		{
			laurel.gameObject.SetActive(false);
		}
		else
		{
			laurel.sprite = NotoriousList.Instance.GetLaurelForPosition(placement);

			if(!_isUser && notoriousIndex >= 0)
			{	
				Scene currentScene = SceneManager.GetActiveScene();

				if(currentScene.name == SceneNames.WORLD_SCENE)
				{				
					// Returns localized text, and only for the player directly above the user;
					// every other row gets an empty string and keeps the holder hidden.
					string latestMessageKey = NotoriousList.Instance.GetLatestNotoriousMessage(notoriousIndex);

					if(!string.IsNullOrEmpty(latestMessageKey))
					{
						messageHolder.SetActive(true);
						message.text = latestMessageKey;
					}
				}
			}			
		}

		// Hidden on every refresh; ShowChallengeButton turns it back on when needed.
		challengeButton.gameObject.SetActive(false);

		if(notoriousIndex >= 0 && SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE)
		{		
			NotoriousPlayer nPlayer = NotoriousList.Instance.GetPlayer(notoriousIndex);
			Spot spot = WorldManager.Instance.GetSpot(nPlayer.spotId);
			
			ticketRewardImages.Show(spot.matchInfo.ticketReward);
		}
		else
		{
			ticketRewardImages.Show(0);
		}
		
		if(SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE)
		{
			if(isLastInList)
			{
				line.SetActive(false);
			}
			else
			{
				line.SetActive(true);
			}

			// The line grows from zero width to full over 0.5 seconds after a 0.5 second delay.
			// The tween runs even when the last row's line is inactive.
			line.transform.localScale = new Vector3(0, 1, 1);
			line.transform.DOScaleX(1, 0.5f).SetEase(Ease.OutExpo).SetDelay(0.5f);
		}
	}

	public void AnimateLaurel()
	{
		laurel.transform.localScale = Vector3.zero;
		laurel.transform.DOScale(1, 0.666f).SetEase(Ease.OutBack);
	}

	public void ShowChallengeButton(bool show)
	{
		challengeButton.gameObject.SetActive(show);
	}

	public void Challenge()
	{
		Clicked();
	}

	public void ShowContent(bool showContent)
	{
		// Always activates the bar itself, even when hiding its content.
		gameObject.SetActive(true);
		laurel.gameObject.SetActive(showContent);
		avatar.gameObject.SetActive(showContent);
		border.gameObject.SetActive(showContent);
		playerName.gameObject.SetActive(showContent);
		challengeButton.gameObject.SetActive(showContent);
	}

	public void Clicked()
	{
		if(_isUser)
			return;
		
		Scene currentScene = SceneManager.GetActiveScene();

		if(currentScene.name != SceneNames.WORLD_SCENE)
			return;

		// Closes the ranking menu before the spot click, which may open its own popup.
		MenuManager.Instance.Hide("NotoriousMenu");

		NotoriousPlayer nPlayer = NotoriousList.Instance.GetPlayer(notoriousIndex);
		Spot spot = WorldManager.Instance.GetSpot(nPlayer.spotId);
		spot.ClickedSpot();
	}
}
