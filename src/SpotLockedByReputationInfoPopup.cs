/*
 * Shows the spot's text and its reputationLock value through the base popup. It can also queue a
 * Buddy message about too little reputation, whose buttons open the status symbol menu or close
 * the message.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SpotLockedByReputationInfoPopup : InfoPopup
{
   

    public LanguageText topText;

    public Text reputationAmount;


    public override void Show(Spot spot)
    {
        topText.ShowText(spot.spotId, false);
        reputationAmount.text = spot.matchInfo.reputationLock.ToString();

        base.Show(spot);
    }

    public void ShowBuddyMessage()
    {
        Singleton<PersonalMessageManager>.Instance.EnqueueMessage(
            new PersonalMessageParams(PersonalMessageType.Buddy,"NOT_ENOUGH_REPUTATION_MESSAGE", null,
                "GET_MORE",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu],
                "NO_THANKS", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage],
                string.Empty));
    }
}
