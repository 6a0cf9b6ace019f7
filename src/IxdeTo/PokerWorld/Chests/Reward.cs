/*
 * Serializable data pairing a percentage and level with a list of items.
 */
using System.Collections.Generic;
using IxdeTo.PokerWorld.Items;

namespace IxdeTo.PokerWorld.Chests
{
	[System.Serializable]
	public class Reward
	{
		public float percentage;
		public int level;
		public List<Item> items;

		public Reward(float percentage, int level, List<Item> items)
		{
			this.percentage = percentage;
			this.level = level;
			// Stores the caller's list reference, so later changes to that list show here.
			this.items = items;
		}
	}
}
