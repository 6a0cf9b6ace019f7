/*
 * Popup that writes the spot's text and its userLevelLock number before the base display. OnClick
 * scrolls the camera for one second to the cheapest active spot and hides the popup.
 * ShowBuddyMessage queues a Buddy message about too low a level, with one button that opens the
 * status symbol menu and one that closes the message.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SpotLockedByLevelAndLinkInfoPopup : InfoPopup
{

    [SerializeField]
    private LanguageText topText;

    [SerializeField]
    private Text levelAmount;

    public override void Show(Spot spot)
    {
        topText.ShowText(spot.spotId, false);
        levelAmount.text = spot.matchInfo.userLevelLock.ToString();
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
            new PersonalMessageParams(PersonalMessageType.Buddy,"NOT_HIGH_ENOUGH_LEVEL_MESSAGE", null,
                "GET_MORE",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu],
                "NO_THANKS", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage],
                string.Empty));
    }
}
