/*
 * Fills the popup for a locked boat with the tournament type's localized name in upper case and
 * the boat's level requirement, then runs the base InfoPopup display. It can also queue a Buddy
 * message about too low a level, whose buttons open the status symbol menu or close the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatLockedPopup : InfoPopup
{
    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _userLevel;

    public override void Show(BoatSpot boatSpot)
    {
        TournamentInfo tournamentInfo = Singleton<TournamentManager>.Instance.GetBoatTournament(boatSpot.TournamentID);

        _title.text = LanguageManager.GetText(tournamentInfo.tournamentType).ToUpper();
        _userLevel.text = boatSpot.UserLevelLock.ToString();

        base.Show(boatSpot);
    }

    public void ShowBuddyMessage()
    {
        Debug.Log("BoatLockedPopup ShowBuddyMessage ");
        Singleton<PersonalMessageManager>.Instance.EnqueueMessage(
            new PersonalMessageParams(PersonalMessageType.Buddy, "NOT_HIGH_ENOUGH_LEVEL_MESSAGE", null,
                "GET_MORE",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu],
                "NO_THANKS", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage],
                string.Empty));
    }
}
