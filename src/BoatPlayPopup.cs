/*
 * Popup that starts a boat tournament. Show titles it with the localized tournament type, and for
 * slots with a free spin available it adds a message and makes the panel taller. OnClick fetches
 * the same tournament info, stamps it with the boat's spot id and level lock, and passes it to
 * MapEvents.RequestTournament.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatPlayPopup: InfoPopup
{
    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _message;

    [SerializeField]
    private RectTransform _popup;

    public override void Show(BoatSpot boatSpot)
    {
        TournamentInfo tournamentInfo = Singleton<TournamentManager>.Instance.GetBoatTournament(boatSpot.TournamentID);

        _title.text = LanguageManager.GetText(tournamentInfo.tournamentType).ToUpper();
        _message.text = string.Empty;
        // The message is cleared and the height set back to 160 on every show, so the taller 200
        // layout from a free-spin slots visit does not carry over to the next popup.
        _popup.sizeDelta = new Vector2(_popup.rect.width, 160);
        switch (tournamentInfo.tournamentType)
        {
            case TournamentType.POKER:
                break;

            case TournamentType.BLACKJACK:

                break;

            case TournamentType.SLOTS:
                if (Singleton<SlotsManager>.Instance.IsFreeSpinAvailable)
                {
                    _message.text = LanguageManager.GetText("FREE_SPIN_AVAILABLE");
                    _popup.sizeDelta = new Vector2(_popup.rect.width, 200);
                }
                break;
        }

        base.Show(boatSpot);
    }

    public void OnClick()
    {
        // boatSpot is not declared in this class, so it is the field inherited from InfoPopup, not
        // a parameter.
        TournamentInfo tournamentInfo = Singleton<TournamentManager>.Instance.GetBoatTournament(boatSpot.TournamentID);
        tournamentInfo.spotId = boatSpot.SpotId;
        tournamentInfo.userLevelLock = boatSpot.UserLevelLock;

        MapEvents.RequestTournament(tournamentInfo);
    }
}
