using System;
using UnityEngine;

namespace IxdeTo.PokerWorld.Items
{
    /// <summary>
    /// One reward or owned thing: chips, tickets, an avatar or a spin token. Serializable so reward
    /// tables (calendar chests) can name items by id and amount in JSON.
    /// </summary>
    [Serializable]
    public class Item
    {
        public string id;
        public string name;
        public string description;
        public Category category;
        public long amount;
        public Sprite icon;

        /// <summary>
        /// Catalogue entry; the category is set by the ItemCategory that lists it.
        /// </summary>
        public Item(string name, string description, string id)
        {
            this.name = name;
            this.description = description;
            this.id = id;
        }

        /// <summary>
        /// Copy handed out by ItemLibrary. The catalogue holds no sprites, so the copy loads its icon
        /// here; that way every item given out (and InventoryItem.Icon) carries one.
        /// </summary>
        public Item(Item item)
        {
            id = item.id;
            name = item.name;
            description = item.description;
            category = item.category;
            amount = item.amount;
            icon = item.icon != null ? item.icon : ItemLibrary.GetIcon(item);
        }
    }
}
