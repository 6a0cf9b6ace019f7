/*
 * Shows one reward icon with an optional value label, tagged with the reward type it represents.
 * SetIcon sets the sprite, activates the icon's GameObject and shows or hides the label holder.
 * SetValue stores the number and formats the label text by reward type. Subclasses override either
 * method.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace IxdeTo.PokerWorld.Chests
{
	public class ChestVisualIcon : MonoBehaviour
	{
		[SerializeField]
		private RewardType m_Type = RewardType.NONE;
		[SerializeField]
		private Image m_Icon = null;

		[Space(20f)]
		[SerializeField]
		private bool m_UsesValueLabel = false;

		[Space]
		[SerializeField]
		private GameObject m_LabelHolder;
		[SerializeField]
		private TextMeshProUGUI m_LabelText = null;

		public RewardType Type { get { return m_Type; } }
		public bool UsesValueLabel { get { return m_UsesValueLabel; } }
		public long Value { get; private set; }


		public virtual void SetIcon(Sprite icon)
		{
			m_Icon.sprite = icon;

			// The label holder's visibility is decided here, not in SetValue, so a label set
			// without SetIcon may remain hidden.
			m_LabelHolder.SetActive(m_UsesValueLabel);
			gameObject.SetActive(true);
		}

		public virtual void SetValue(long value)
		{
			Value = value;

			// AVATARS shows fixed text whatever the value. CHIPS uses the shared currency
			// formatter. Any other type prints the raw number, e.g. 1500 gives "1500".
			switch (m_Type)
			{
				case RewardType.AVATARS:
					m_LabelText.text = "Avatar";
					break;

				case RewardType.CHIPS:
					m_LabelText.text = UITools.StringFormatCurrency(value);
					break;

				default:
					m_LabelText.text = value.ToString();
					break;
			}
		}
	}
}
