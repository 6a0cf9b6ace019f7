/*
 * Keeps the player's owned items as a list of id, type and amount entries, and persists that list
 * as one JSON string through SaveAndLoadProxy. Init loads the saved list and then subscribes to
 * key input and shop purchases, which pass new entries to AddItem. Every add and remove writes the
 * whole list back, and adds and removals raise GameEvents notifications. Lookups by id or category
 * read the in-memory list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IxdeTo.PokerWorld.Items;

[System.Serializable]
public class InventoryItem
{
    public string id;
    /// <summary>
    /// Holds the category name as text. The Category overloads of AddItem store
    /// category.ToString(), which is the value GetAllItemsOfCategory compares against.
    /// </summary>
    public string type;
    public int amount;

    /// <summary>
    /// Looked up from ItemLibrary on every read. Because it is a property, JsonUtility does not
    /// write it to the saved JSON.
    /// </summary>
    public Sprite Icon { get {
            return ItemLibrary.GetItem(id, 1).icon;
        } }
}

[System.Serializable]
public class InventoryData
{
    public List<InventoryItem> items = new List<InventoryItem>();
}

public class Inventory : Singleton<Inventory>
{
    [SerializeField]
    private InventoryData _inventoryData;

    /// <summary>
    /// Storage key under which the whole serialized InventoryData is kept.
    /// </summary>
    string SAVE_KEY = "saveKeyInventory";

    public InventoryData InventoryData
    {
        get { return _inventoryData; }
    }

    public void Init()
    {
        // Loading runs before the handlers are attached, so a purchase or key press is never
        // merged into data that Load would then replace.
        Load();

        InputManager.OnKeyDownInput += OnKeyDownInput;
        ShopManager.OnShopProductBought += OnShopProductBought;
    }

    void OnKeyDownInput(KeyCode key)
    {
        if(key == KeyCode.I)
        {
            var temp = ItemLibrary.GetItem("custom_avatar_1", 1);

            if (!ContainsItem(temp.id))
            {
                AddItem(temp.id, temp.category, 1);
            }

            temp = ItemLibrary.GetItem("custom_avatar_2", 1);

            if (!ContainsItem(temp.id))
            {
                AddItem(temp.id, temp.category, 1);
            }
        }
        else if(key == KeyCode.J)
        {
            var avatars = Inventory.Instance.GetAllItemsOfCategory(IxdeTo.PokerWorld.Items.Category.AVATARS);
            foreach (var avatar in avatars)
            {
                Debug.Log("InventoryItem " + avatar.id);
            }
        }
    }

    void OnShopProductBought(ShopProduct shopProduct)
    {
        if(IsInventoryItem(shopProduct.productType))
        {
            AddItem(shopProduct.productId, shopProduct.productType, shopProduct.productAmount);
        }
    }

    bool IsInventoryItem(string productType)
    {
        // A null, empty or "0" product type is not an inventory item. Of the remaining types, only
        // the SPIN_TOKEN currency type is.
        if(string.IsNullOrEmpty(productType) || productType == "0")
        {
            return false;
        }

        if(ShopProductCurrencyType.SPIN_TOKEN.ToString() == productType)
        {
            return true;
        }

        return false;
    }

    void Save()
    {
        if (_inventoryData != null)
        {
            // The whole list is rewritten on every save, not just the changed entry.
            string arrayJson = JsonUtility.ToJson(_inventoryData);
            SaveAndLoadProxy.Instance.Save(SAVE_KEY, arrayJson);
        }
    }

    void Load()
    {
        // A missing key and an empty stored string both start an empty inventory, so
        // _inventoryData is non-null after Load.
        if (SaveAndLoadProxy.Instance.HasKey(SAVE_KEY))
        {
            string dailyBonusArrayJson = SaveAndLoadProxy.Instance.Load(SAVE_KEY);

            if (!string.IsNullOrEmpty(dailyBonusArrayJson))
            {
                _inventoryData = JsonUtility.FromJson<InventoryData>(dailyBonusArrayJson);
            }
            else
            {
                _inventoryData = new InventoryData();
            }
        }
        else
        {
            _inventoryData = new InventoryData();
        }
    }

    public bool ContainsItem(string id)
    {
        return _inventoryData.items != null && _inventoryData.items.Count > 0 && _inventoryData.items.Find(s => s.id == id) != null;
    }

    public List<InventoryItem> GetAllItemsOfCategory(Category category)
    {
        if (_inventoryData.items != null && _inventoryData.items.Count > 0)
        {
            // Matches on the enum's name. An entry stored with any other type string is not
            // returned.
            var list = _inventoryData.items.Where(s => s.type == category.ToString()).ToList();
            return list;
        }

        return new List<InventoryItem>();
    } 

    public InventoryItem GetItem(string id)
    {
        if (_inventoryData.items != null && _inventoryData.items.Count > 0)
        {
            var item = _inventoryData.items.Find(s => s.id == id);
            return item;
        }
        return null;
    }

    public void AddItem(IxdeTo.PokerWorld.Items.Item item)
    {
        // The library amount is truncated to int.
        AddItem(item.id, item.category, (int)item.amount);
    }

    public void AddItem(string id, Category category, int amount)
    {
        AddItem(id, category.ToString(), amount);
    }

    void AddItem(string id, string type, int amount)
    {
        // Entries are merged by id. An existing entry only has its amount raised and keeps its
        // original type. For example, adding 2 to an entry of 3 leaves one entry of 5.
        var item = GetItem(id);

        if (item == null)
        {
            item = new InventoryItem()
            {
                id = id,
                amount = amount,
                type = type,
            };
            _inventoryData.items.Add(item);
        }
        else
        {
            item.amount += amount;
        }

        Save();

        // The event receives the merged entry, so listeners see the new total rather than the
        // amount just added.
        if(GameEvents.OnItemAdded != null)
        {
            GameEvents.OnItemAdded(item);
        }
    }

    public void RemoveItem(string id, int amount = 1)
    {
        var item = GetItem(id);

        if (item != null)
        {
            // With 3 owned, removing 5 gives -2, which drops the entry and raises OnItemRemoved.
            // With 5 owned, removing 2 leaves 3 and raises no event.
            item.amount -= amount;
            
            if(item.amount <= 0)
            {
                _inventoryData.items.Remove(item);

                if (GameEvents.OnItemRemoved != null)
                {
                    GameEvents.OnItemRemoved(item);
                }
            }
        }

        // Saving runs even when the id was not found.
        Save();
    }
}
