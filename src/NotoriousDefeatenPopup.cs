/*
 * Fills an info popup for a notorious-list spot with a localized title naming the player and rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotoriousDefeatenPopup : InfoPopup {
	public Text title;

	public override void Show(Spot spot) {
		base.Show(spot);

		NotoriousPlayer notoriousPlayer = NotoriousList.Instance.GetPlayer(spot.spotId);
		// The stored position starts at 0, so 0 shows as 1.
		int positionAsNumber = notoriousPlayer.notoriousListPosition + 1;
		this.title.text = LanguageManager.GetText("NOTORIOUS_POPUP_TITLE").Replace("{name}", notoriousPlayer.playerName).Replace("{position}", positionAsNumber.ToString());
	}
}
