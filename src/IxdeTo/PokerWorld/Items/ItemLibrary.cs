/*
 * Holds a fixed, static catalog of item categories and looks up items, categories and icons in it.
 * Id lookups scan the categories in list order and return the first match. Failures raise an
 * exception inside a try block, which is logged with Debug.LogException, and the method then
 * returns null. Icons are loaded on first request from Resources at the category's path followed
 * by the item id, and are then kept in Icons. Later calls for the same id skip the load. Currency
 * items never get an icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Items
{
    public class ItemLibrary
    {
        #region Properties

        /// <summary>
        /// Cache of loaded icon sprites, keyed by item id. Only successful loads are added, so an
        /// id whose load fails is tried again on every request.
        /// </summary>
        public static Dictionary<string, Sprite> Icons = new Dictionary<string, Sprite>();

        /// <summary>
        /// List order is the lookup order: if an id appeared in two categories, the earlier
        /// category would win. Currency has an empty path because GetIcon returns before any load
        /// for that category.
        /// </summary>
        public static readonly List<ItemCategory> Categories = new List<ItemCategory>()
        {
            new ItemCategory(IxdeTo.PokerWorld.Items.Category.CURRENCY, string.Empty, new List<Item>()
            {
                new Item("CHIPS", string.Empty, "currency_chips"),
                new Item("TICKET", string.Empty, "currency_tickets"),
            }),
            
            new ItemCategory(IxdeTo.PokerWorld.Items.Category.AVATARS, "Items/Avatars/", new List<Item>()
            {
                new Item("CUSTOM_AVATAR_1", "The name's Aces, Jake Aces.", "custom_avatar_1"),
                new Item("CUSTOM_AVATAR_2", "The name's Wilson, Kimberley Wilson.", "custom_avatar_2"),
                
              
                new Item("Santa Claus", "Ho ho ho!", "christmas_avatar_1"),
                new Item("Froz-T", "Brrr...", "christmas_avatar_2"),
                new Item("\"Crunchy\" Pete", "Please do not eat him alive.", "christmas_avatar_3"),
                new Item("\"Merry\" Millie", "You're lucky it's Christmas...", "christmas_avatar_4"),
                new Item("\"Jingle\" Jim", "The name's Jim, 'Jingle' Jim.", "christmas_avatar_5"),
            }),
            
            new ItemCategory(IxdeTo.PokerWorld.Items.Category.SPINTOKEN, "Items/SpinTokens/", new List<Item>()
            {
                new Item("SUPER_SPIN_TOKEN", "Use this token to get a FREE Super Spin!", "superSpinToken"),
                new Item("MEGA_SPIN_TOKEN", "Use this token to get a FREE Mega Spin!", "megaSpinToken"),
                new Item("ULTRA_SPIN_TOKEN", "Use this token to get a FREE Ultra Spin!", "ultraSpinToken"),

            }),

        };
        #endregion
        

        #region Functions

        /// <summary>
        /// A missing id throws inside the try, so the caller gets a logged KeyNotFoundException and
        /// a null result rather than an exception.
        /// </summary>
        public static string GetName(string id)
        {
            try
            {
                for (int i = 0; i < Categories.Count; i++)
                {
                    var item = Categories[i].GetItem(id);
                    if (item != null) return item.name;
                }

                throw new KeyNotFoundException("Could not find an item with the given ID to find its name");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return null;
        }

        /// <summary>
        /// Returns a new Item built from the catalog entry, so setting amount never changes the
        /// shared entry. For example, GetItem(id, 500) gives an object with amount 500 while the
        /// stored entry keeps its own value. An unknown id is logged and gives null.
        /// </summary>
        public static Item GetItem(string id, long amount = 1)
        {
            try
            {
                for (int i = 0; i < Categories.Count; i++)
                {
                    var item = Categories[i].GetItem(id);
                    if (item != null)
                    {
                        var clone = new Item(item);
                        clone.amount = amount;
                        return clone;
                    }
                }
                
                throw new KeyNotFoundException("Could not find an item with the given ID");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return null;
        }

        /// <summary>
        /// Matches on the category enum. A missing category is logged and null is returned.
        /// </summary>
        public static ItemCategory GetItemsByCategory(Category category)
        {
            try
            {
                var categoryItem = Categories.Find(x => x.category == category);
                if (categoryItem != null) return categoryItem;

                throw new KeyNotFoundException("Could not find an ItemCategory with the given category");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return null;
        }

        /// <summary>
        /// Matches on the item's category field. A null item throws inside the lambda, which is
        /// caught and logged, and null is returned.
        /// </summary>
        public static ItemCategory GetCategory(Item item)
        {
            try
            {
                var categoryItem = Categories.Find(x => x.category == item.category);
                if (categoryItem != null) return categoryItem;

                throw new KeyNotFoundException("Could not find an ItemCategory with the given Item");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return null;
        }

        public static Sprite GetIcon(string id)
        {
            // An unknown id makes GetItem log and return null. That null then reaches the overload
            // below, which throws NullReferenceException to the caller.
            return GetIcon(GetItem(id));
        }

        public static Sprite GetIcon(Item item)
        {
            // This check is outside the try block, so the exception is not logged here but goes to
            // the caller.
            if (item == null) throw new NullReferenceException("The given item is null. Please enter a valid item");
            if (item.category == Category.CURRENCY) return null;

            try
            {
                // The first request loads the sprite and caches it. For an item in the spin-token
                // category it loads "Items/SpinTokens/" plus the item id, and later requests
                // return the cached sprite.
                if (!Icons.ContainsKey(item.id))
                {
                    var sprite = LoadIconForItem(item);
                    if (sprite != null)
                    {
                        Icons.Add(item.id, sprite);
                        return sprite;
                    }

                    // Missing assets are reported with the expected Resources path to help place
                    // the sprite.
                    throw new MissingReferenceException("Could not load an icon for this item. Are you sure the matching icon is located in: 'Resources/" + GetIconPathForItem(item) + "' as '" + item.id + "'?");
                }
                else
                {
                    return Icons[item.id];
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return null;
        }

        public static Sprite LoadIconForItem(Item item)
        {
            try
            {
                // The path is the category path joined directly to the id, so category paths end
                // with a slash.
                string path = GetIconPathForItem(item) + item.id;
                if (string.IsNullOrEmpty(path)) throw new Exception("Path is null or empty");
                var sprite = Resources.Load<Sprite>(path);
                return sprite;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return null;
        }

        public static string GetIconPathForItem(Item item)
        {
            var category = GetCategory(item);
            if (category != null) return category.path;

            // With no matching category the prefix is empty, so the load looks for the bare id at
            // the Resources root.
            return string.Empty;
        }

        #endregion
    }
}
