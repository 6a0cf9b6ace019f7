/*
 * Popup that offers a match against the notorious player tied to a spot. The title shows the
 * player's name and 1-based rank, the reward fields come from MatchManager prize lookups, and the
 * button shows the buy-in. Accepting requests the tournament only when MatchManager allows it, and
 * the popup hides either way.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NotoriousChallengePopup : InfoPopup
{
	public Text title;
	public Text buttonText;
	public TicketRewardImages ticketRewardImages;
	public ChipRewardImages chipRewardImages;
	public Text chipRewardText;
	public Text reputationRewardText;

	public override void Show(Spot spot)
	{
		base.Show(spot);

		NotoriousPlayer nPlayer = NotoriousList.Instance.GetPlayer(spot.spotId);
		// List positions start at 0, so position 0 is shown as rank 1.
		int position = nPlayer.notoriousListPosition + 1;
		title.text = LanguageManager.GetText("NOTORIOUS_POPUP_TITLE").Replace("{name}", nPlayer.playerName).Replace("{position}", position.ToString());

		ticketRewardImages.Show(Singleton<MatchManager>.Instance.GetTicketPrize(spot, 1));

		long chips = Singleton<MatchManager>.Instance.GetChipsPrize(spot, 1);
		chipRewardImages.Show(chips);
		chipRewardText.text = UITools.ShortFormatNumber(chips, true);
		reputationRewardText.text = Singleton<MatchManager>.Instance.GetReputationPrize(spot, 1).ToString();

		buttonText.text = LanguageManager.GetText("BUYIN").ToUpper() + " " + UITools.ShortFormatNumber(spot.matchInfo.buyinChips, true);
	}

	public void AcceptPressed()
	{
		// When play is refused nothing is requested, but the popup still closes.
		if(Singleton<MatchManager>.Instance.CheckAllowedToPlayMatch(spot))
		{
			MapEvents.RequestTournament(spot.matchInfo);
		}

		Hide();
	}
}
