/*
 * Animates the slot machine's top bar. On engine start it drops in from above. Each latest-win
 * update rolls the amount text up or down, or, for an unchanged amount, fades it and slides it in
 * from the left. The bar also toggles the pay table, swapping its button labels and raising the
 * show or hide event.
 */
using System.Collections;
using DG.Tweening;
using IxdeTo.PokerWorld.Slots.Responses;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    public class TopBarView : MonoBehaviour
    {
        [Header("Texts")]
        [SerializeField] private Text m_LatestWinText;
        [SerializeField] private GameObject m_PayTableInfoButtonShowLabel;
        [SerializeField] private GameObject m_PayTableInfoButtonHideLabel;

        private CanvasGroup m_CanvasGroup;
        /// <summary>
        /// Resting anchor of the win text, captured in Awake; every win tween starts from it or
        /// returns to it.
        /// </summary>
        private Vector2 m_LatestWinDefaultPosition;
        public Vector2 defaultPosition { get; private set; }
        /// <summary>
        /// Starts at 0 and changes only when a roll tween completes, so calls made within those
        /// 0.33 s compare against the old amount.
        /// </summary>
        private long m_CurrentLatestWinAmount;
        private bool m_ShowingPayTable;
        
        private void Awake()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();
            defaultPosition = transform.localPosition;
            m_LatestWinDefaultPosition = m_LatestWinText.rectTransform.anchoredPosition;

            Events.OnEngineStart += AnimateIn;
            Events.OnLatestWinAmountChanged += UpdateLatestWinAmount;
        }

        private void OnDestroy()
        {
            Events.OnEngineStart -= AnimateIn;
            Events.OnLatestWinAmountChanged -= UpdateLatestWinAmount;
        }
        
        private void AnimateIn(InitResponseModel obj)
        {
            StartCoroutine(Animate());
        }

        private IEnumerator Animate()
        {
            m_CanvasGroup.alpha = 0;
            transform.localPosition = new Vector2(defaultPosition.x, defaultPosition.y + 100f);
            yield return new WaitForSeconds(0.5f);
            m_CanvasGroup.DOFade(1, 0.2f);
            transform.DOLocalMoveY(defaultPosition.y, 0.33f).SetEase(Ease.OutExpo);
        }

        private void UpdateLatestWinAmount(long amount)
        {
            float step = 50f;
            
            // An unchanged amount, including 0 on the first call, fades out and snaps 50 units
            // left. It then fades back in while sliding right to rest.
            if (m_CurrentLatestWinAmount == amount)
            {
                m_LatestWinText.DOFade(0, 0.33f).OnComplete(() =>
                {
                    m_LatestWinText.rectTransform.anchoredPosition = new Vector2(m_LatestWinDefaultPosition.x - step, m_LatestWinDefaultPosition.y);
                    m_LatestWinText.text = UITools.StringFormatCurrency(amount);
                    m_LatestWinText.DOFade(1, 0.15f);
                    m_LatestWinText.rectTransform.DOAnchorPosX(m_LatestWinDefaultPosition.x, 0.33f).SetEase(Ease.OutExpo);
                });

                return;    
            }
            
            // Example: going from 100 to 250 gives moveY of -50, so the old text drops 50 units
            // and the new one appears 50 above, then slides down. A lower amount rolls the other
            // way.
            var moveY = m_CurrentLatestWinAmount <= amount ? -step : step;
            
            m_LatestWinText.rectTransform.DOAnchorPosY(m_LatestWinDefaultPosition.y + moveY, 0.33f).SetEase(Ease.InExpo).OnComplete(() =>
            {
                m_LatestWinText.rectTransform.anchoredPosition = new Vector2(m_LatestWinDefaultPosition.x, m_LatestWinDefaultPosition.y + -moveY);
                m_LatestWinText.rectTransform.DOAnchorPosY(m_LatestWinDefaultPosition.y, 0.33f).SetEase(Ease.OutExpo);
                m_LatestWinText.text = UITools.StringFormatCurrency(amount);
                m_CurrentLatestWinAmount = amount;
            });
        }

        public void TogglePayTable()
        {
            // Starts false, so the first press shows the pay table and the hide label.
            m_ShowingPayTable = !m_ShowingPayTable;
            m_PayTableInfoButtonShowLabel.SetActive(!m_ShowingPayTable);
            m_PayTableInfoButtonHideLabel.SetActive(m_ShowingPayTable);
            if (m_ShowingPayTable)
                Events.ShowPayTable();
            else
                Events.HidePayTable();
        }
    }
}
