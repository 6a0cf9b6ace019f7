/*
 * Plays a short squash-and-recover scale animation on a Text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Guarantees the Text that Awake fetches with GetComponent.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class BouncyText : MonoBehaviour
    {
        private Text m_Text = null;
        private Button m_Button = null;
        [Range(0, 1)]
        [SerializeField]
        private float m_InScale = 0.8f;
        [SerializeField]
        private Ease m_InEasing = Ease.InExpo;
        [SerializeField]
        private float m_InEaseSpeed = 0.2f;
        [Space]
        [Range(0, 1)]
        [SerializeField]
        private float m_OutScale = 1.0f;
        [SerializeField]
        private Ease m_OutEasing = Ease.OutBack;
        [SerializeField]
        private float m_OutEaseSpeed = 0.2f;

        #region Unity Callbacks

        private void Awake()
        {
            m_Text = GetComponent<Text>();
            m_Button = GetComponentInParent<Button>();
        }

        #endregion

        public void Bounce()
        {
            // With the defaults, the scale tweens to 0.8 over 0.2 seconds with InExpo. It then
            // tweens back to 1.0 over 0.2 seconds with OutBack, which overshoots 1 slightly before
            // settling. Both tweens set a uniform scale on all axes.
            m_Text.transform.DOScale(m_InScale, m_InEaseSpeed).SetEase(m_InEasing).OnComplete(delegate
            {
                m_Text.transform.DOScale(m_OutScale, m_OutEaseSpeed).SetEase(m_OutEasing);
            });
        }

        private bool CanAnimate()
        {
            return m_Button.interactable;
        }
    }
}
