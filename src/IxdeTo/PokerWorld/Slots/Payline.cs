using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// One payline mark: a line image that fades with the machine and a glow shown while it wins.
    /// </summary>
    public class Payline : MonoBehaviour
    {
        [SerializeField] private Image m_Line;
        [SerializeField] private GameObject m_Highlight;

        public Vector2 defaultPosition { get; private set; }

        private void Awake()
        {
            defaultPosition = transform.localPosition;
            SetHighlighted(false);
        }

        public void FadePayline(float alpha, float time)
        {
            m_Line.DOKill();
            m_Line.DOFade(alpha, time);
        }

        public void SetHighlighted(bool highlighted)
        {
            m_Highlight.SetActive(highlighted);
        }
    }
}
