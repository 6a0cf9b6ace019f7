/*
 * Animates the slot backdrop and its glow from engine events. On engine start the backdrop slides
 * and fades in. While spinning the glow dims and then pulses. On winnings the glow brightens, and
 * it settles back when the win animation ends. Awake subscribes the four handlers and OnDestroy
 * removes the same four, so the view stops reacting once it is destroyed.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using IxdeTo.PokerWorld.Slots.Responses;

namespace IxdeTo.PokerWorld.Slots
{
    public class BackgroundView : MonoBehaviour
    {
        [SerializeField] RectTransform m_BackdropRect;
        [SerializeField] Image m_Backdrop;
        [SerializeField] Image m_Glow;

        void Awake()
        {
            Events.OnEngineStart += StartupAnimation;
            Events.OnSpin += SpinningAnimation;
            Events.OnShowWinnings += WinAnimation;
            Events.OnWinningAnimationCompleted += WinAnimationDone;
        }

        void OnDestroy()
        {
            Events.OnEngineStart -= StartupAnimation;
            Events.OnSpin -= SpinningAnimation;
            Events.OnShowWinnings -= WinAnimation;
            Events.OnWinningAnimationCompleted -= WinAnimationDone;
        }

        void StartupAnimation(InitResponseModel obj)
        {
            // Zero-duration tweens snap to the start pose, 100 units left and fully transparent,
            // before the one-second slide and the half-second-delayed fades play.
            m_BackdropRect.DOAnchorPosX(-100, 0, true);
            m_Backdrop.DOFade(0, 0);
            m_Glow.DOFade(0, 0);

            m_BackdropRect.DOAnchorPosX(0, 1, true).SetEase(Ease.OutQuad);
            m_Backdrop.DOFade(1, 0.2f).SetDelay(0.5f);
            m_Glow.DOFade(0.5f, 0.5f).SetDelay(0.5f);
        }

        void SpinningAnimation(SpinResponseModel obj)
        {
            // DOKill stops the yoyo loop left from an earlier spin, so the new dim fade doesn't
            // compete with it.
            m_Glow.DOKill();
            m_Glow.DOFade(0.1f, 0.5f).OnComplete(() => m_Glow.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo));
        }

        void WinAnimation(List<LinePayoutInfo> obj)
        {
            m_Glow.DOKill();
            // An empty payout list keeps the glow at its resting 0.5 alpha, and any winning line
            // flashes it to full.
            m_Glow.DOFade(obj.Count > 0 ? 1 : 0.5f, 0.2f).SetEase(Ease.OutExpo);        
        }

        void WinAnimationDone()
        {
            m_Glow.DOKill();
            m_Glow.DOFade(0.5f, 0.2f);
        }
    }
}
