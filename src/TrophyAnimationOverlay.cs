/*
 * Full-screen celebration after a trophy finish. Show takes a notification lock under this
 * object's name, hides the HUD and bottom buttons and fades the minimap out at once. It then picks
 * the texts by spot type, scales the three texts in one after another and enables the continue
 * button after a second. Clicked reverses this: it hides the overlay, fades the minimap back in,
 * raises the trophy-clicked event for the stored spot, fades the world music in and removes the
 * lock. Each Show therefore needs a matching Clicked.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/*
 * TrophyAnimationOverlay is a large overlay that shows when the player has finished on a trophy position of a spot
 * It shows:
 * - the spot name
 * - you've unlocked a trophy
 * - and a continue button to go back to the spot
 */
public class TrophyAnimationOverlay : MonoBehaviour
{
    private MatchInfo _matchInfo;
    
    public LanguageText topText; // the spot name
    public LanguageText bottomText; // you've unlocked a trophy
    public LanguageText bottomText2; // gold trophy
    public Button button; // continue button
    public CanvasGroup miniMap;
    /// <summary>
    /// Kept so that Clicked can report the spot that Show was given.
    /// </summary>
    private Spot lastSpot;

    // Show the overlay
    public void Show(Spot spot)
    {
        NotificationManager.Instance.AddLock(name);
        HUD.Instance.HideBottomButtons();

        gameObject.SetActive(true);

        _matchInfo = spot.matchInfo;
        lastSpot = spot;
        if (spot.spotType == SpotType.NotoriousSpot)
        {
            topText.ShowText("WELL_DONE", true);
            bottomText.ShowText("YOU_DEFEATED", true, ":");
            // The notorious list position is zero-based, so position 0 is shown as 1; the whole
            // line is uppercased.
            bottomText2.GetComponent<Text>().text = (LanguageManager.GetText("NUMBER_ABBREVIATION") + " " + (spot.notoriousPlayer.notoriousListPosition + 1) + ", " + spot.notoriousPlayer.playerName).ToUpper();
        }
        else if (spot.spotId == "LASVEGAS")
        {
            topText.ShowText("CONGRATULATIONS", true);
            bottomText.ShowText("YOU_HAVE_BECOME", true);
            bottomText2.ShowText("WORLD_CHAMPION", true);
        }
        else
        {
            topText.ShowText(spot.spotId, true);
            bottomText.ShowText("YOU_UNLOCKED_A", true);

            // Finishes 1 to 3 map to gold, silver and bronze; any other value shows the generic
            // trophy text.
            switch (spot.data.finishedAtPosition)
            {
                case 1:
                    bottomText2.ShowText("GOLDEN_TROPHY", true);
                    break;
                case 2:
                    bottomText2.ShowText("SILVER_TROPHY", true);
                    break;
                case 3:
                    bottomText2.ShowText("BRONZE_TROPHY", true);
                    break;
                default:
                    bottomText2.ShowText("TROPHY", true);
                    break;
            }
        }

        MenuManager.Instance.Hide("HUD");

        miniMap.DOFade(0f, 0);
        AnimateTexts();
        StartCoroutine(ActivateButton());
    }

    #region Button

    private IEnumerator ActivateButton()
    {
        yield return new WaitForSeconds(1);

        // Hide disables the button again, so a reopened overlay waits the full second once more.
        button.enabled = true;
    }

    #endregion

    #region Hide

    public void Hide()
    {
        HUD.Instance.ShowBottomButtons();

        button.enabled = false;
        gameObject.SetActive(false);
    }

    #endregion

    #region Clicked

    public void Clicked()
    {
        Hide();

        miniMap.DOFade(1f, 0.5f);
        MapEvents.ClickedTrophy(lastSpot);
        SoundManager.Instance.FadeIn("WorldMusic", 0.3f, true);
        NotificationManager.Instance.RemoveLock(name);
    }

    #endregion

    #region Animate Texts

    private void AnimateTexts()
    {
        topText.transform.localScale = Vector3.zero;
        bottomText.transform.localScale = Vector3.zero;
        bottomText2.transform.localScale = Vector3.zero;

        // The delays of 1.25, 1.75 and 2 seconds plus 0.3 seconds of scaling mean the last text
        // settles at 2.3 seconds, after the button is already active.
        topText.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(1.25f);
        bottomText.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(1.75f);
        bottomText2.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(2f);
    }

    #endregion
}
