/*
 * Camera shortcut button. A click scrolls the camera to the cheapest active world spot, and Show
 * and Hide slide the button vertically with DOTween tweens tagged by id.
 */
using DG.Tweening;
using UnityEngine;

public class GoToLastClusterButton : MonoBehaviour
{
    RectTransform myRectTransform;

    void Start()
    {
        myRectTransform = GetComponent<RectTransform>();
    }

    public void Clicked()
    {
        // Scroll to the cheapest cluster in the WORLD Scene
        Spot cheapestSpot = WorldManager.Instance.GetCheapestActiveSpot();
        CameraControl.Instance.ScrollTo(cheapestSpot.transform, .75f, Ease.InOutSine);
    }

    public void Show()
    {
        // Killing the opposite tween by id stops a running Hide from fighting this Show; the
        // RectTransform is fetched here too in case Show runs before Start.
        DOTween.Kill("HideHomeButton", false);
        if (myRectTransform == null)
            myRectTransform = GetComponent<RectTransform>();

        myRectTransform.DOAnchorPosY(-145f, .25f).SetEase(Ease.OutBack).SetId("ShowHomeButton");
    }

    public void Hide()
    {
        DOTween.Kill("ShowHomeButton", false);
        if (myRectTransform == null)
            myRectTransform = GetComponent<RectTransform>();

        // The hidden position depends on the safe area, so a safe area y of 44 gives -378.
        float HIDDEN_Y = -334f - SafeAreaManager.Instance.SafeArea.y;
        myRectTransform.DOAnchorPosY(HIDDEN_Y, .25f).SetEase(Ease.InBack).SetId("HideHomeButton");
    }
}
