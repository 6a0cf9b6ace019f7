/*
 * Shows one auto-spin value and, when clicked, reports the click and broadcasts the value through
 * a static event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.AutoSpin
{
    public class AutoSpinDropdownItem : MonoBehaviour
    {
        public int value { get; private set; } = 0;

        private Text m_Text = null;

        #region Unity Callbacks

        private void Awake()
        {
            m_Text = GetComponentInChildren<Text>();
        }
        private void OnDestroy()
        {

        }

        #endregion

        public void SetValue(int value)
        {
            this.value = value;

            // Uses the Text cached in Awake, so Awake must have run first.
            m_Text.text = value.ToString();
        }

        public void OnClick()
        {
            // For example, value 25 gives the tag "Slots_AutoSpin_25".
            GameEvents.ButtonClicked("Slots_AutoSpin_" + value);

            Events.OnAutoSpinDropdownItemPressed?.Invoke(value);
        }
    }
}
