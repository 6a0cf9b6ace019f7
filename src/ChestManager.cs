/*
 * Opens reward chests. It scales chip rewards by region, drops avatars the player already owns,
 * credits chips and tickets to PlayerManager and other items to Inventory, then raises
 * OnChestOpened and shows the chest popup. The OpenChest overloads that take a level and item list
 * or a Reward each build a Chest and pass it to the Chest overload. CalculateReward picks one
 * Reward by a weighted roll on percentages. LoadTexture downloads a single texture for a unique
 * chest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxdeTo.PokerWorld.Items;
using IxdeTo.PokerWorld.Chests;
using UnityEngine;
using IxdeTo.PokerWorld.Chests.Spines;

public class ChestManager : Singleton<ChestManager> 
{
    private const int ATLAS_SIZE = 2048;
    /// <summary>
    /// Chip multiplier per region, indexed by region - 1, so regions 1 to 6 map to 1, 2, 8, 25, 50
    /// and 80.
    /// </summary>
    private int[] RegionMultipliersForChips = new int[] { 1, 2, 8, 25, 50, 80 };

    #region Unique chest stuff
    public bool UniqueChestTextureLoaded { get; private set; }
    public Texture2D UniqueChestTexture { get; private set; }

    #endregion

    public void Init()    
    {
        
    }

    /// <summary>
    /// Runs as a coroutine; callers poll UniqueChestTextureLoaded, which stays false until a
    /// download succeeds. On error the message is logged and the previous UniqueChestTexture is
    /// kept.
    /// </summary>
    public IEnumerator LoadTexture(string url)
    {
        UniqueChestTextureLoaded = false;
        Texture2D tex = new Texture2D(ATLAS_SIZE, ATLAS_SIZE, TextureFormat.RGBA32, false);

        using (WWW www = new WWW(url))
        {
            yield return www;

            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                www.LoadImageIntoTexture(tex);
                UniqueChestTexture = tex;                
                UniqueChestTextureLoaded = true;
                Debug.LogFormat("Texture: '{0}' was succesfully downloaded", url);
            }
            else if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
            }
        }
    }

    private void Update()
    {        
       
    }

    /// <summary>
    /// Multiplies the amount of every currency_chips item in place. The region is first clamped to
    /// 1..6, so region 9 with 100 chips becomes region 6, multiplier 80, giving 8000.
    /// </summary>
    private void AdjustChipsRewardForRegion(List<Item> items, int region)
    {
        foreach (var it in items)
        {
            if (it.id == "currency_chips")
            {
                if (region > 6)
                {
                    region = 6;
                }
                if (region < 1)
                {
                    region = 1;
                }
                int multiplierForRegion = RegionMultipliersForChips[region - 1];
                it.amount = multiplierForRegion * it.amount;
            }
        }
    }

    private void RemoveDuplicateAvatars(IxdeTo.PokerWorld.Chests.Chest chest)
    {
        // Walks backwards so RemoveAt does not shift items that are still to be checked.
        for (var i = chest.items.Count - 1; i >= 0; i--)
        {
            if (chest.items[i].category == Category.AVATARS &&
                Inventory.Instance.ContainsItem(chest.items[i].id))
            {
                chest.items.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Region scaling and avatar removal run before the emptiness check, so a chest holding only
    /// already-owned avatars throws. Items are credited before the event and the popup, and the
    /// popup is skipped when MenuManager has no instance.
    /// </summary>
    public void OpenChest(IxdeTo.PokerWorld.Chests.Chest chest, SkinName skin, string openedBy, int region)
    {
        if (chest == null)
        {
            throw new NullReferenceException("The chest that you are trying to open is null.");
        }

        AdjustChipsRewardForRegion(chest.items, region);
        RemoveDuplicateAvatars(chest);

        if (chest.items.Count <= 0)
        {
            throw new Exception("Trying to open a chest that contains no items. Please fill the chest with items before opening it.");
        }

        chest.UpdateIcons();
        AddItemsToInventory(chest.items);

        if (GameEvents.OnChestOpened != null)
        {
            GameEvents.OnChestOpened(chest, openedBy);
        }
        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.Show<ChestPopupMenu>(new object[] { chest, skin });
        }
    }

    public void OpenChest(int level, List<Item> items, SkinName skin, string openedBy, int region)
    {
        Chest openedChest = new Chest(level, items);
        OpenChest(openedChest, skin, openedBy, region);
    }

    public void OpenChest(Reward reward, SkinName skin, string openedBy, int region)
    {
        Chest openedChest = GetChestFromReward(reward);
        OpenChest(openedChest, skin, openedBy, region);
    }

    public void OpenChest(string jsonString, SkinName skin, string openedBy, int region)
    {
        List<Reward> possibleRewards = ConvertJSON(jsonString);
        Chest chest = CalculateReward(possibleRewards);
        OpenChest(chest, skin, openedBy, region);
    }

    /// <summary>
    /// Currency items add to PlayerManager's chips or tickets instead of going to the inventory;
    /// ticket amounts are cast to int. Every other category goes to Inventory.
    /// </summary>
    private void AddItemsToInventory(List<Item> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            Category category = items[i].category;

            switch (category)
            {
                case Category.CURRENCY:
                    switch (GetRewardType(items[i]))
                    {
                        case RewardType.CHIPS:
                            PlayerManager.Instance.UserChips += items[i].amount;
                            break;
                        case RewardType.TICKETS:
                            PlayerManager.Instance.UserTickets += (int)items[i].amount;
                            break;
                    }
                    break;
                default:
                    Inventory.Instance.AddItem(items[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// Unknown currency ids fall back to CHIPS, so AddItemsToInventory credits them as chips.
    /// Avatars map to AVATARS and every other category to ITEMS.
    /// </summary>
    public RewardType GetRewardType(Item item)
    {
        Category category = item.category;

        switch (category)
        {
            case Category.CURRENCY:
                switch (item.id)
                {
                    case "currency_chips":
                        return RewardType.CHIPS;

                    case "currency_tickets":
                        return RewardType.TICKETS;
                }
                return RewardType.CHIPS;
            case Category.AVATARS:
                return RewardType.AVATARS;
            default:
                return RewardType.ITEMS;
        }
    }

    public List<Reward> ConvertJSON(string jsonString)
    {
        List<Reward> rewards = new List<Reward>();

        JSONObject json = JsonUtility.FromJson<JSONObject>(jsonString);

        return rewards;
    }

    /// <summary>
    /// Weighted pick: rolls a float from 0 to the sum of percentages and returns the first reward
    /// whose running total exceeds the roll. With 20, 30, 50 and a roll of 35, the totals run 20
    /// then 50, so the second reward wins. A roll equal to the sum falls through to a uniformly
    /// random reward, and an empty list throws there.
    /// </summary>
    public Chest CalculateReward(List<Reward> possibleRewards)
    {
        float currentMaxChance = 0f;
        float sliceRollChance = UnityEngine.Random.Range(0f, GetMaxChance(possibleRewards));

        for (int i = 0; i < possibleRewards.Count; i++)
        {
            currentMaxChance += possibleRewards[i].percentage;
            if (sliceRollChance < currentMaxChance)
            {
                return GetChestFromReward(possibleRewards[i]);
            }
        }
        return GetChestFromReward(possibleRewards[UnityEngine.Random.Range(0, possibleRewards.Count)]);
    }

    /// <summary>
    /// Same weighted roll, limited to rewards whose level matches. When none match it logs an error
    /// and returns null, which callers must handle.
    /// </summary>
    public Chest CalculateReward(List<Reward> possibleRewards, int level)
    {
        List<Reward> prewardsForLevel = new List<Reward>();
        for (int i = 0; i < possibleRewards.Count; i++)
        {
            if (possibleRewards[i].level == level)
            {
                prewardsForLevel.Add(possibleRewards[i]);
            }
        }
        if (prewardsForLevel.Count == 0)
        {
            Debug.LogError("ChestManager; CalculateReward; Couldn't find chest for level " + level);
            return null;
        }

        float currentMaxChance = 0f;
        float sliceRollChance = UnityEngine.Random.Range(0f, GetMaxChance(prewardsForLevel));

        for (int i = 0; i < prewardsForLevel.Count; i++)
        {
            currentMaxChance += prewardsForLevel[i].percentage;
            if (sliceRollChance < currentMaxChance)
            {
                return GetChestFromReward(prewardsForLevel[i]);
            }
        }
        return GetChestFromReward(prewardsForLevel[UnityEngine.Random.Range(0, prewardsForLevel.Count)]);
    }

    /// <summary>
    /// Builds each item through ItemLibrary from the entry's id and amount; the chest takes the
    /// reward's level.
    /// </summary>
    private Chest GetChestFromReward(Reward reward)
    {
        List<Item> items = new List<Item>();
        for (int i = 0; i < reward.items.Count; i++)
        {
            items.Add(IxdeTo.PokerWorld.Items.ItemLibrary.GetItem(reward.items[i].id, reward.items[i].amount));
        }
        return new Chest(reward.level, items);
    }

    private float GetMaxChance(List<Reward> possibleRewards)
    {
        float max = 0f;
        for (int i = 0; i < possibleRewards.Count; i++)
        {
            max += possibleRewards[i].percentage;
        }
        return max;
    }
}
