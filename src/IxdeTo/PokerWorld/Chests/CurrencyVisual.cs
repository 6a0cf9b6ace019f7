/*
 * Chooses a currency icon by amount, picking the first category whose maxValue is at least the
 * value.
 */
using UnityEngine;

namespace IxdeTo.PokerWorld.Chests
{
	public class CurrencyVisual : ChestVisualIcon
	{
		[SerializeField]
		private CurrencyVisualCategory[] m_Categories = null;

		public override void SetValue(long value)
		{
			base.SetValue(value);

			// Categories must be sorted by ascending maxValue: with 1000 and 10000, a value of
			// 5000 picks the second, and 50000 falls through to the last.
			for (int i = 0; i < m_Categories.Length; i++)
			{
				if (value <= m_Categories[i].maxValue)
				{
					base.SetIcon(m_Categories[i].icon);
					return;
				}
			}

			base.SetIcon(m_Categories[m_Categories.Length - 1].icon);
		}
	}
}
