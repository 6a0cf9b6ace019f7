/*
 * Builds a collapsible list of auto-spin choices and opens or closes it by animating its height.
 * Initialize spawns one item per value, sorted largest first. A coroutine then measures the
 * laid-out height once, and the list starts collapsed. Show and Hide toggle between that measured
 * height and zero. Pressing any item raises a shared static event, and each subscribed dropdown
 * closes in response.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.AutoSpin
{
    public class AutoSpinDropdown : MonoBehaviour
    {
        [SerializeField]
        private AutoSpinDropdownItem m_ItemPrefab = null;
        [SerializeField]
        private RectTransform m_RectTransform = null;
        [SerializeField]
        private ContentSizeFitter m_ContentSizeFitter = null;
        /// <summary>
        /// Measured full height that Show expands to; it stays 0 until the measurement in
        /// Initialize finishes, so an earlier Show opens to zero height.
        /// </summary>
        private float m_DropdownHeight = 0;

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Keeps listener data saved under the older field name.
        /// </summary>
        [FormerlySerializedAs("onHide")]
        [SerializeField]
        private ButtonClickedEvent m_OnHide = new ButtonClickedEvent();
        public ButtonClickedEvent onHide
        {
            get { return m_OnHide; }
            set { m_OnHide = value; }
        }

        #region Unity Callbacks

        private void Awake()
        {
            Events.OnAutoSpinDropdownItemPressed += OnAutoSpinDropdownItemPressed;
        }
        private void OnDestroy()
        {
            Events.OnAutoSpinDropdownItemPressed -= OnAutoSpinDropdownItemPressed;
        }

        #endregion

        public void Initialize(List<int> dropdownValues)
        {
            dropdownValues.Sort();
            // Sort then Reverse gives descending order, for example [10, 50, 25] becomes [50, 25,
            // 10]; the caller's list is changed in place.
            dropdownValues.Reverse();

            for (int i = 0; i < dropdownValues.Count; i++)
            {
                AutoSpinDropdownItem item = Instantiate(m_ItemPrefab, transform, false);
                item.SetValue(dropdownValues[i]);
            }

            StartCoroutine(GetHeight(() =>
            {
                // Setting IsOpen first lets Hide pass its guard, so the list collapses instantly
                // and onHide fires once.
                IsOpen = true;
                Hide(false);
            }));
        }
        private IEnumerator GetHeight(System.Action onComplete = null)
        {
            // Waits a frame so the fitter sizes the rect to its new children.
            yield return new WaitForEndOfFrame();

            // Stops the fitter from driving the height, so Show and Hide can set it afterwards.
            m_ContentSizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
            yield return new WaitForEndOfFrame();

            m_DropdownHeight = m_RectTransform.rect.height;
            onComplete?.Invoke();
        }

        public void Show(bool animate)
        {
            if (IsOpen)
            {
                return;
            }
            IsOpen = true;

            Vector2 sizeDelta = new Vector2(m_RectTransform.sizeDelta.x, m_DropdownHeight);
            SetSizeDelta(sizeDelta, animate);
        }
        public void Hide(bool animate)
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;

            // Raised when closing starts, before any animation ends.
            m_OnHide.Invoke();

            Vector2 sizeDelta = new Vector2(m_RectTransform.sizeDelta.x, 0);
            SetSizeDelta(sizeDelta, animate);
        }

        private void SetSizeDelta(Vector2 sizeDelta, bool animate)
        {
            if (animate)
            {
                // Stops a running size tween without completing it, so the new tween starts from
                // the current size.
                m_RectTransform.DOKill(false);
                m_RectTransform.DOSizeDelta(sizeDelta, 0.5f).SetEase(Ease.InOutExpo);
            }
            else
            {
                m_RectTransform.sizeDelta = sizeDelta;
            }
        }

        #region Events

        private void OnAutoSpinDropdownItemPressed(int value)
        {
            Hide(true);
        }

        #endregion

        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }
    }
}
