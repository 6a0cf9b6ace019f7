/*
 * Shows the spot's text and its reputationLock figure through the base popup. OnClick starts a
 * one-second scroll to the cheapest active spot and then hides the popup. ShowBuddyMessage queues
 * a Buddy message about reputation, with buttons that open the status symbol menu or close the
 * message.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SpotLockedByReputationAndLinkInfoPopup : InfoPopup
{

    public LanguageText topText;

    public Text reputationAmount;

    public override void Show(Spot spot)
    {
        topText.ShowText(spot.spotId, false);
        reputationAmount.text = spot.matchInfo.reputationLock.ToString();

        base.Show(spot);
    }

    public void OnClick()
    {
        CameraControl.Instance.ScrollTo(WorldManager.Instance.GetCheapestActiveSpot().transform, 1, Ease.OutSine);
        Hide();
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
