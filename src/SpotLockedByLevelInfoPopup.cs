/*
 * Shows the spot's text and its userLevelLock number through the base popup. It can also queue a
 * Buddy message about not having a high enough level, whose buttons open the status symbol menu or
 * close the message.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SpotLockedByLevelInfoPopup : InfoPopup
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

    public void ShowBuddyMessage()
    {
        Singleton<PersonalMessageManager>.Instance.EnqueueMessage(
            new PersonalMessageParams(PersonalMessageType.Buddy, "NOT_HIGH_ENOUGH_LEVEL_MESSAGE", null,
                "GET_MORE",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu],
                "NO_THANKS", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage],
                string.Empty));
    }
}
