/*
 * Showing fades the background in to full opacity over 0.15 seconds, and hiding raises the map's
 * end-animation-popup clicked event after the base hide.
 */
using DG.Tweening;
using UnityEngine;

public class EndAnimationPopup : BaseMenu {

    public CanvasGroup background;

    public override void Show(params object[] args)
    {
        base.Show(args);
        background.DOFade(1, 0.15f);
    }

    public override void Hide()
    {
        base.Hide();
        MapEvents.ClickedEndAnimationPopup();
    }
}
