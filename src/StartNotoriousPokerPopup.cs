/*
 * Fills the notorious-match intro whenever the object is enabled in the "Poker" scene. Init hides
 * the HUD chips button and label and looks up the opponent by the current spot's spotId. It then
 * sets both avatars, gives every laurel the sprite for the opponent's list position, and shows
 * only the place-1 prizes. Hide turns the chips and menu buttons back on and resumes the poker
 * flow before the base hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartNotoriousPokerPopup : BaseMenu {
	public Text title;
	public Text subTitle;

	[Header("Animation")] public CanvasGroup background;
	public Image blackOverlayTop;
	public Image blackOverlayBottom;

	[Space]
	public CanvasGroup avatars;
	public Image avatarYou;
	public Image avatarNotorious;
	public Image[] laurels;

	[Space]
	public RectTransform rewards;
	public UIChipReward chipReward;
	public UITicketReward ticketReward;
	public UIReputationReward reputationReward;

	public StartNotoriousPokerPopup() {
	}

	public override void Show(params object[] args) {
		base.Show(args);
	}

	/// <summary>
	/// The content is refreshed on each activation rather than in Show. The scene check skips Init
	/// when the object is enabled in any other scene.
	/// </summary>
	private void OnEnable() {
		if (SceneLoader.Instance.GetActiveScene().name == "Poker") {
			Init();
		}
	}

	private void Init() {
		HUD.Instance.chipsButton.SetActive(false);
		HUD.Instance.chipsLabel.gameObject.SetActive(false);

		Spot spot = MatchManager.Instance.CurrentSpot;
		MatchInfo info = spot.matchInfo;
		NotoriousPlayer notoriousPlayer = NotoriousList.Instance.GetPlayer(info.spotId);

		avatarYou.sprite = PlayerManager.Instance.UserAvatar;
		avatarNotorious.sprite = notoriousPlayer.avatar;

		// Every laurel receives the same sprite, picked by the opponent's notoriousListPosition.
		for (int i = 0; i < laurels.Length; i++) {
			laurels[i].sprite = NotoriousList.Instance.GetLaurelForIndex(notoriousPlayer.notoriousListPosition);
		}

		title.text = LanguageManager.GetText("NOTORIOUS_MATCH").ToUpper();
		string notoriousPlayerName = notoriousPlayer.playerName;
		subTitle.text = LanguageManager.GetText("YOU").ToUpper() + " " + LanguageManager.GetText("VERSUS") + " " + notoriousPlayerName.ToUpper();

		// Only place-1 prizes are shown, since this popup has no silver or bronze rows.
		chipReward.Show(MatchManager.Instance.GetChipsPrize(spot, 1), string.Empty);
		ticketReward.Show(MatchManager.Instance.GetTicketPrize(spot, 1));
		reputationReward.Show(MatchManager.Instance.GetReputationPrize(spot, 1), 0.0f);
	}

	public override void Hide() {
		HUD.Instance.chipsButton.SetActive(true);
		HUD.Instance.menuButton.SetActive(true);
		PokerEventHandler.Continue();
		base.Hide();
	}

	/// <summary>
	/// A parameterless public entry that a UI event can call to close the panel.
	/// </summary>
	public void HidePanel() {
		Hide();
	}
}
