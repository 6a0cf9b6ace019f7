/*
 * Forwards icon and value handling to ChestVisualIcon unchanged, adding no behaviour of its own.
 */
using UnityEngine;

namespace IxdeTo.PokerWorld.Chests
{
	public class AvatarVisual : ChestVisualIcon
	{
		public override void SetIcon(Sprite icon)
		{
			base.SetIcon(icon);
		}

		public override void SetValue(long value)
		{
			base.SetValue(value);
		}
	}
}
