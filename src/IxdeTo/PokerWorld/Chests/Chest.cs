/*
 * Serializable pair of a level and an item list that makes up a chest's contents. UpdateIcons
 * fills in missing item icons from ItemLibrary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using IxdeTo.PokerWorld.Items;

namespace IxdeTo.PokerWorld.Chests
{
    [System.Serializable]
    public class Chest
    {
        public int level;
        public List<Item> items;

        public Chest(int level, List<Item> items)
        {
            this.level = level;
            this.items = items;
        }

        /// <summary>
        /// Only items with a null icon are looked up; existing icons are kept.
        /// </summary>
        public void UpdateIcons()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].icon == null)
                {
                    items[i].icon = IxdeTo.PokerWorld.Items.ItemLibrary.GetIcon(items[i]);
                }
            }
        }
    }
}
