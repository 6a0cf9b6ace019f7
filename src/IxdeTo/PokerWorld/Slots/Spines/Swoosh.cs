/*
 * Plays the one-shot "active" Spine animation on track 0, using the skin named by the lower-cased
 * color. When the amount is positive, it then starts the win-amount text with that color, the
 * amount and 0.1.
 */
using UnityEngine;
using Spine.Unity;
 
namespace IxdeTo.PokerWorld.Slots.Spines
{
    [RequireComponent(typeof(SkeletonGraphic))]
    public class Swoosh : MonoBehaviour
    {
        SkeletonGraphic m_SkeletonGraphic;
        [SerializeField]
        WinAmountText m_WinAmountText;
        bool m_ShowWinAmount = true;

        void Awake()
        {
            m_SkeletonGraphic = GetComponent<SkeletonGraphic>();
        }

        public void PlayAnimation(SwooshColor color, long amount = 0)
        {
            m_SkeletonGraphic.Skeleton.SetSkin(m_SkeletonGraphic.SkeletonData.FindSkin(color.ToString().ToLower()));
            // Resets slots to the setup pose so the new skin's attachments show, and Apply poses
            // the skeleton at once rather than waiting for the next update.
            m_SkeletonGraphic.Skeleton.SetSlotsToSetupPose();
            m_SkeletonGraphic.AnimationState.SetAnimation(0, "active", false);
            m_SkeletonGraphic.AnimationState.Apply(m_SkeletonGraphic.Skeleton);

            if (m_ShowWinAmount == true && amount > 0)
            {
                m_WinAmountText.Init(color, amount, 0.1f);
            }
        }
    }
}
