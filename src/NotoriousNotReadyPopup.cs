/*
 * Popup for a notorious player who cannot be challenged yet. It shows the player's name and
 * 1-based rank; its button closes the popup and opens NotoriousMenu with that player.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotoriousNotReadyPopup:InfoPopup
{
	public Text title;
	private NotoriousPlayer player;

	public override void Show(Spot spot)
	{
		base.Show(spot);

		player = NotoriousList.Instance.GetPlayer(spot.spotId);
		int position = player.notoriousListPosition + 1;
		title.text = LanguageManager.GetText("NOTORIOUS_POPUP_TITLE")
													.Replace("{name}", player.playerName)
													.Replace("{position}", position.ToString());
	}

	public void ButtonPressed()
	{
		Hide();
		MenuManager.Instance.Show<NotoriousMenu>(false, player);
	}
}
