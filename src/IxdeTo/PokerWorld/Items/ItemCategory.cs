using System.Collections.Generic;

namespace IxdeTo.PokerWorld.Items
{
    /// <summary>
    /// The items of one category and the Resources folder their icons load from.
    /// </summary>
    public class ItemCategory
    {
        public Category category;
        public string path;
        public List<Item> items;

        /// <summary>
        /// Stamps the category on each listed item, so catalogue entries need not repeat it.
        /// </summary>
        public ItemCategory(Category category, string path, List<Item> items)
        {
            this.category = category;
            this.path = path;
            this.items = items;

            for (int i = 0; i < items.Count; i++)
            {
                items[i].category = category;
            }
        }

        /// <summary>
        /// The catalogue entry itself (not a copy), or null when this category has no such id.
        /// </summary>
        public Item GetItem(string id)
        {
            return items.Find(x => x.id == id);
        }
    }
}
