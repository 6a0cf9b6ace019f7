/*
 * Drives the bonus-wheel feature. It builds a spinner's prize list from fixed templates scaled by
 * the shop's current tier, draws the winning entry by weighted chance, and pays it out. Free spins
 * advance a six-step progress cycle whose last step is the jackpot wheel, then start a four-hour
 * cooldown that is saved as JSON and watched through TimeManager ticks to flip the spin button
 * back to Active. Paid spins draw the prize before payment and either consume a matching spin
 * token or hand a shop product to ShopManager, whose bought callback completes the payout. Init
 * must run first, since it loads _progressData, which several members dereference.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Result of one draw: the scaled item list for the wheel plus itemDataPrize, which, when
/// GetSpinnerData sets it, is the same instance as one of the list entries.
/// </summary>
public class SpinnerData
{
    public SpinnerType spinnerType;
    public SpinnerItemData itemDataPrize;
    public List<SpinnerItemData> itemDataList = new List<SpinnerItemData>();
}

/// <summary>
/// Persisted free-spin progress. index wraps from 5 back to 0 in CompleteCurrentSpinner, and
/// cooldownEndTime is in TimeManager.RealTime units. Both are zero in fresh data, so IsPlayable is
/// true as soon as RealTime is positive.
/// </summary>
public class SpinnerProgressData
{
    /// <summary>
    /// Range: [0 - 5]
    /// </summary>
    public int index;

    /// <summary>
    /// Cooldown end time.
    /// </summary>
    public int cooldownEndTime;

    /// <summary>
    /// Strictly greater: when RealTime equals cooldownEndTime the spin is still not playable.
    /// </summary>
    public bool IsPlayable
    {
        get
        {
            return Singleton<TimeManager>.Instance.RealTime > cooldownEndTime;
        }
    }
}

public class SpinnerManager : Singleton<SpinnerManager>
{
    /// <summary>
    /// Raised only by the spinButtonState setter, and only when the value actually changes.
    /// </summary>
    public static Action<SpinState> OnSpinnerStateChanged;

    /// <summary>
    /// Both seven-entry lists are indexed by ShopManager.ShopUpdateIndex, so that index must stay
    /// within 0 to 6.
    /// </summary>
    float[] _paidMultiplierList;
    float[] _freeMultiplierList;

    SpinnerProgressData _progressData;
    const int COOLDOWN_DURATION = 4 * 60 * 60; // 4 hours in seconds
    const string SAVE_KEY = "SpinnerProgressData";
    /// <summary>
    /// Length of the free-spin cycle; index 5, the sixth spin, is the jackpot.
    /// </summary>
    public const int TOTAL_SPINNERS = 6;

    SpinnerData _currentSpinnerData;

    /// <summary>
    /// Prize templates per spinner type, read only by GetSpinnerData, which copies each entry. Each
    /// list's winPercentage values add up to 100 (20 + 0.2 + 17 + 3 + 20 + 5.6 + 5 + 16 + 0.2 +
    /// 13), which CalculatePrize's 0 to 100 draw relies on. Chip amounts here are base values
    /// before the tier multiplier.
    /// </summary>
    private Dictionary<SpinnerType, List<SpinnerItemData>> m_SpinnerData = new Dictionary<SpinnerType, List<SpinnerItemData>>
    {
        {
            SpinnerType.SmallSpinner,
            new List<SpinnerItemData> {
                new SpinnerItemData() { winPercentage = 20f, amount = 300, type =SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 0.2f, amount = 1, type = SpinnerPrizeType.Tickets },
                new SpinnerItemData() { winPercentage = 17f, amount = 500, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 3f, amount = 1100, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() { winPercentage = 20f, amount = 400, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 5.6f, amount = 100, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 5f, amount = 800, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 16f, amount = 200, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 0.2f, amount = 2000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 13f, amount = 600, type = SpinnerPrizeType.Chips }
            }
        },
        {
            SpinnerType.JackpotSpinner,
            new List<SpinnerItemData> {
                new SpinnerItemData() { winPercentage = 20f, amount = 900, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() { winPercentage = 0.2f, amount = 3,type = SpinnerPrizeType.Tickets },
                new SpinnerItemData() { winPercentage = 17f, amount = 1500, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() { winPercentage = 3f, amount = 3300, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() { winPercentage = 20f, amount = 1200, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() { winPercentage = 5.6f, amount = 300, type = SpinnerPrizeType.Chips  },
                new SpinnerItemData() { winPercentage = 5f, amount = 2400, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 16f, amount = 600, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 0.2f, amount = 6000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 13f, amount = 2000, type =  SpinnerPrizeType.Chips }
            }
        },
        {
             SpinnerType.PaidSpinner1,
            new List<SpinnerItemData> {
                new SpinnerItemData() { winPercentage = 20f, amount = 1500, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 0.2f, amount = 3, type = SpinnerPrizeType.Tickets },
                new SpinnerItemData() { winPercentage = 17f, amount = 3000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 3f, amount = 6000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() { winPercentage = 20f, amount = 2000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 5.6f, amount = 800, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 5f, amount = 4000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 16f, amount = 1000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 0.2f, amount = 8000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 13f, amount = 3500, type = SpinnerPrizeType.Chips }
            }
        },
        {
            SpinnerType.PaidSpinner10,
            new List<SpinnerItemData> {
                new SpinnerItemData() { winPercentage = 20f, amount = 30000, type =SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 0.2f, amount = 18, type = SpinnerPrizeType.Tickets },
                new SpinnerItemData() { winPercentage = 17f, amount = 60000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 3f, amount = 120000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() { winPercentage = 20f, amount = 45000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 5.6f, amount = 15000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 5f, amount = 90000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 16f, amount = 20000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 0.2f, amount = 150000,type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 13f, amount = 80000, type = SpinnerPrizeType.Chips }
            }
        },
        { SpinnerType.PaidSpinner30,
            new List<SpinnerItemData> {
                new SpinnerItemData() { winPercentage = 20f, amount = 150000, type = SpinnerPrizeType.Chips},
                new SpinnerItemData() { winPercentage = 0.2f, amount = 50, type = SpinnerPrizeType.Tickets },
                new SpinnerItemData() { winPercentage = 17f, amount = 300000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 3f, amount = 600000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 20f, amount = 225000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 5.6f, amount = 75000,  type = SpinnerPrizeType.Chips  },
                new SpinnerItemData() { winPercentage = 5f, amount = 450000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 16f, amount = 100000, type = SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 0.2f, amount = 750000, type =  SpinnerPrizeType.Chips },
                new SpinnerItemData() { winPercentage = 13f, amount = 400000, type =  SpinnerPrizeType.Chips }
            }
        }
    };

    /// <summary>
    /// Serialized, so an Inspector value is the starting state until Init sets Cooldown.
    /// </summary>
    [SerializeField]
    private SpinState m_SpinButtonState;

    public SpinnerManager()
    {
        // Tier 0 gives multiplier 1 in both lists, leaving the template amounts unchanged.
        _paidMultiplierList =  new float[]{1f, 3f, 10f, 30f, 70f, 120f, 170f};
        _freeMultiplierList = new float[] {1f, 2f, 8f, 25f, 50f, 80f, 120f };
    }
    
    /// <summary>
    /// The state is forced to Cooldown before Load. OnTimeValueUpdated is then called right away,
    /// so an already expired cooldown turns the button Active without waiting for the next time
    /// tick. The two subscriptions route later purchases and clock ticks back into this manager.
    /// </summary>
    public void Init()
    {
        spinButtonState = SpinState.Cooldown;
        Load();
        ShopManager.OnShopProductBought += OnShopProductBought;
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
        OnTimeValueUpdated();
    }

    /// <summary>
    /// Builds a fresh list from the template for the type and, by default, draws the prize from
    /// that list. For example, with ShopUpdateIndex 2 the free multiplier is 8, so SmallSpinner's
    /// 300-chip entry becomes 2400 while its 1-ticket entry stays 1. With calculatePrize false,
    /// itemDataPrize stays null.
    /// </summary>
    public SpinnerData GetSpinnerData(SpinnerType type, bool calculatePrize = true)
    {
        SpinnerData spinnerData = new SpinnerData();
        spinnerData.spinnerType = type;
        float multiplier = GetMultiplier(type);
        var dataList = m_SpinnerData[type];
        for (int i = 0; i < dataList.Count; i++)
        {
            // A fresh copy keeps the multiplied amount out of the shared template.
            SpinnerItemData data = new SpinnerItemData
            {
                winPercentage = dataList[i].winPercentage,
                amount = dataList[i].amount,
                type = dataList[i].type
            };

            if (data.type == SpinnerPrizeType.Chips)
            {
                // Only chips scale; the cast truncates the float product toward zero.
                data.amount = (long)(data.amount * multiplier);
            }

            spinnerData.itemDataList.Add(data);
        }

        if (calculatePrize)
        {
            spinnerData.itemDataPrize = CalculatePrize(spinnerData.itemDataList, type);
        }
        
        return spinnerData;
    }

    /// <summary>
    /// Requires itemDataPrize to be set; a Reputation prize matches neither branch and gives
    /// nothing. Free spinners add the prize to the player's chips or tickets here. For paid
    /// spinners this method changes no balance and only calls GameEvents.Source, so the token path
    /// in PaidSpinnerClicked adds the balance itself before calling it.
    /// </summary>
    public void GiveSpinnerPrize(SpinnerData spinnerData)
    {
        if (spinnerData.itemDataPrize.type == SpinnerPrizeType.Chips)
        {
            switch (spinnerData.spinnerType)
            {
                case SpinnerType.SmallSpinner:
                case SpinnerType.JackpotSpinner:
                    PlayerManager.Instance.UserChips += spinnerData.itemDataPrize.amount;
                    GameEvents.Source(SourceType.FREE_SPINNER, ShopProductCurrencyType.CHIPS, (int)spinnerData.itemDataPrize.amount);
                    break;
                case SpinnerType.PaidSpinner1:
                case SpinnerType.PaidSpinner10:
                case SpinnerType.PaidSpinner30:
                    GameEvents.Source(SourceType.PURCHASE_SPINNER, ShopProductCurrencyType.CHIPS, (int)spinnerData.itemDataPrize.amount);
                    break;
            }
        }
        else if (spinnerData.itemDataPrize.type == SpinnerPrizeType.Tickets)
        {
            switch (spinnerData.spinnerType)
            {
                case SpinnerType.SmallSpinner:
                case SpinnerType.JackpotSpinner:
                    PlayerManager.Instance.UserTickets += (int)spinnerData.itemDataPrize.amount;
                    GameEvents.Source(SourceType.FREE_SPINNER, ShopProductCurrencyType.TICKET, (int)spinnerData.itemDataPrize.amount);
                    break;
                case SpinnerType.PaidSpinner1:
                case SpinnerType.PaidSpinner10:
                case SpinnerType.PaidSpinner30:
                    GameEvents.Source(SourceType.PURCHASE_SPINNER, ShopProductCurrencyType.TICKET, (int)spinnerData.itemDataPrize.amount);
                    break;
            }
        }
    }

    public SpinnerProgressData progressData
    {
        get
        {
            return _progressData;
        }
    }

    /// <summary>
    /// Draws and pays the free prize before the menu shows it. GetCurrentFreeSpinnerType is read
    /// before CompleteCurrentSpinner increments the index, so the sixth spin of a cycle uses the
    /// jackpot wheel. SpinMenu opens with a transition from SpinProgressMenu when that menu is
    /// open, otherwise directly.
    /// </summary>
    public void ShowFreeSpinner()
    {
        _currentSpinnerData = GetSpinnerData(GetCurrentFreeSpinnerType());
        GiveSpinnerPrize(_currentSpinnerData);
        CompleteCurrentSpinner();
        if (MenuManager.Instance.MenuOpen("SpinProgressMenu"))
            MenuManager.Instance.ShowWithTransition<SpinMenu>(MenuManager.Instance.GetBottomMenu<SpinProgressMenu>(), _currentSpinnerData);
        else
            MenuManager.Instance.Show<SpinMenu>(_currentSpinnerData);
    }

    /// <summary>
    /// The prize is drawn before any payment so the shop product can carry the won amount. If the
    /// inventory holds the token for the tier (superSpinToken for PaidSpinner1, megaSpinToken for
    /// PaidSpinner10, ultraSpinToken for PaidSpinner30), the first such item is spent and the prize
    /// is paid at once. Otherwise the purchase goes to ShopManager and OnShopProductBought finishes
    /// the payout.
    /// </summary>
    public void PaidSpinnerClicked(SpinnerType type)
    {
        _currentSpinnerData = GetSpinnerData(type);
        ShopProduct shopProduct = GetShopProduct(type);
        switch (_currentSpinnerData.itemDataPrize.type)
        {
            case SpinnerPrizeType.Chips:
                // The int cast fits every table value: the largest template amount, 750000, times
                // the top multiplier, 170, is 127,500,000.
                shopProduct.chips = (int)_currentSpinnerData.itemDataPrize.amount;
                break;
            case SpinnerPrizeType.Tickets:
                shopProduct.tickets = (int)_currentSpinnerData.itemDataPrize.amount;
                break;
        }
        bool hasToken = false;
        int tokenIndex = 0;
        if (Inventory.Instance.InventoryData.items.Count > 0)
        {
            for (int i = 0; i < Inventory.Instance.InventoryData.items.Count; i++)
            {
                if ((type == SpinnerType.PaidSpinner1 && Inventory.Instance.InventoryData.items[i].id == "superSpinToken") || (type == SpinnerType.PaidSpinner10 && Inventory.Instance.InventoryData.items[i].id == "megaSpinToken") || (type == SpinnerType.PaidSpinner30 && Inventory.Instance.InventoryData.items[i].id == "ultraSpinToken"))
                {
                    hasToken = true;
                    tokenIndex = i;
                    break;
                }
                else
                    hasToken = false;
            }
        }
        else
            hasToken = false;

        if (hasToken)
        {
            // The balance is added here because GiveSpinnerPrize adds nothing for paid spinner
            // types; any prize that is not chips takes the ticket branch.
            if (_currentSpinnerData.itemDataPrize.type == SpinnerPrizeType.Chips)
            {
                shopProduct.currencyType = ShopProductCurrencyType.CHIPS;
                shopProduct.chips = (int)_currentSpinnerData.itemDataPrize.amount;
                PlayerManager.Instance.UserChips += shopProduct.chips;
            }
            else
            {
                shopProduct.currencyType = ShopProductCurrencyType.TICKET;
                shopProduct.tickets = (int)_currentSpinnerData.itemDataPrize.amount;
                PlayerManager.Instance.UserTickets += shopProduct.tickets;

            }
            GiveSpinnerPrize(_currentSpinnerData);
            MenuManager.Instance.ShowWithTransition<SpinMenu>(MenuManager.Instance.GetBottomMenu<SpinShopMenu>(), _currentSpinnerData);
            // Removes one unit of the token found by the search above, reading its id by
            // tokenIndex before removal.
            Inventory.Instance.RemoveItem(Inventory.Instance.InventoryData.items[tokenIndex].id , 1);
        }
        else
        {
            // Nothing is paid here; _currentSpinnerData stays set so OnShopProductBought can pay
            // out the prize already drawn.
            ShopManager.Instance.PurchaseProduct(shopProduct);
        }
    }

    /// <summary>
    /// Ignores products whose id lacks "spinpack", and ignores purchases when no spin has been
    /// drawn yet. It writes the drawn amount and currency into the bought product, then calls
    /// GiveSpinnerPrize, which for paid types only reports the prize.
    /// </summary>
    void OnShopProductBought(ShopProduct shopProduct)
    {
        if (!shopProduct.id.Contains("spinpack")) return;
        if (_currentSpinnerData == null) return;

        if (_currentSpinnerData.itemDataPrize.type == SpinnerPrizeType.Chips)
        {
            shopProduct.currencyType = ShopProductCurrencyType.CHIPS;
            shopProduct.chips = (int)_currentSpinnerData.itemDataPrize.amount;
        }
        else
        {
            shopProduct.currencyType = ShopProductCurrencyType.TICKET;
            shopProduct.tickets = (int)_currentSpinnerData.itemDataPrize.amount;
        }

        GiveSpinnerPrize(_currentSpinnerData);
        MenuManager.Instance.ShowWithTransition<SpinMenu>(MenuManager.Instance.GetBottomMenu<SpinShopMenu>(), _currentSpinnerData);
    }

    /// <summary>
    /// Maps each paid tier to a spinpack product id and copies the store's price fields; the chip
    /// or ticket amount is filled in by the caller.
    /// </summary>
    ShopProduct GetShopProduct(SpinnerType type)
    {
        ShopProduct shopProduct = new ShopProduct();
        switch (type)
        {
            case SpinnerType.PaidSpinner1:
                shopProduct.id = ShopProductId.SPINPACK_01;
                break;
            case SpinnerType.PaidSpinner10:
                shopProduct.id = ShopProductId.SPINPACK_05;
                break;
            case SpinnerType.PaidSpinner30:
                shopProduct.id = ShopProductId.SPINPACK_08;
                break;
        }

        var priceInfo = ShopManager.Instance.GetPriceInfo(shopProduct.id);
        shopProduct.price = priceInfo.price;
        shopProduct.priceString = priceInfo.priceString;
        shopProduct.priceCurrencyCode = priceInfo.priceCurrencyCode;
        shopProduct.type = "SPINNER";

        return shopProduct;
    }

    /// <summary>
    /// For example, ShopUpdateIndex 4 gives 50 for free spinners and 70 for paid ones; the default
    /// branch also returns the paid value.
    /// </summary>
    float GetMultiplier(SpinnerType type)
    {
        switch (type)
        {
            case SpinnerType.SmallSpinner:
            case SpinnerType.JackpotSpinner:
                return _freeMultiplierList[ShopManager.Instance.ShopUpdateIndex];
            case SpinnerType.PaidSpinner1:
            case SpinnerType.PaidSpinner10:
            case SpinnerType.PaidSpinner30:
                return _paidMultiplierList[ShopManager.Instance.ShopUpdateIndex];
            default:
                return _paidMultiplierList[ShopManager.Instance.ShopUpdateIndex];
        }
    }

    /// <summary>
    /// Index 0 to 4 gives SmallSpinner; only index 5 gives JackpotSpinner, since 5 + 1 reaches
    /// TOTAL_SPINNERS.
    /// </summary>
    SpinnerType GetCurrentFreeSpinnerType()
    {
        if (_progressData.index + 1 >= TOTAL_SPINNERS)
        {
            return SpinnerType.JackpotSpinner;
        }
        else
        {
            return SpinnerType.SmallSpinner;
        }
    }

    /// <summary>
    /// State changes only come from inside this class. Because the setter fires
    /// OnSpinnerStateChanged only on a real change, repeated Active assignments from each time tick
    /// raise no event.
    /// </summary>
    public SpinState spinButtonState
    {
        get
        {
            return m_SpinButtonState;
        }
        private set
        {
            if (m_SpinButtonState != value)
            {
                m_SpinButtonState = value;
                OnSpinnerStateChanged?.Invoke(m_SpinButtonState);
            }
        }
    }
    
    /// <summary>
    /// Only ever moves the state to Active; Cooldown is set by CompleteCurrentSpinner, and a Bonus
    /// state is left untouched.
    /// </summary>
    void OnTimeValueUpdated()
    {
        if (spinButtonState == SpinState.Bonus) return;

        if (Singleton<TimeManager>.Instance.RealTime > _progressData.cooldownEndTime)
        {
            spinButtonState = SpinState.Active;
        }
    }

    /// <summary>
    /// Weighted draw: a random value in 0 to 100 is compared against the running sum of
    /// winPercentage. With the SmallSpinner table, a draw of 38.5 passes the sums 20, 20.2 and 37.2
    /// and stops at 40.2, the fourth entry (1100 chips at base). The last line is reached only if
    /// the draw is not below the final sum, such as a draw of exactly 100; then an entry is picked
    /// uniformly.
    /// </summary>
    SpinnerItemData CalculatePrize(List<SpinnerItemData>itemDataList, SpinnerType type)
    {
        float sum = 0f;
        float random = UnityEngine.Random.Range(0f, 100f);
        for (int i = 0; i < itemDataList.Count; i++)
        {
            sum += itemDataList[i].winPercentage;
            if (random < sum)
            {
                return itemDataList[i];
            }
        }

        Debug.LogError("Unlucky, Should never happen!!!");
        return itemDataList[UnityEngine.Random.Range(0, itemDataList.Count)];
    }

    /// <summary>
    /// Advances the cycle, wrapping 6 to 0, then StartCooldown saves both the index and the new end
    /// time in one write. The notification is rescheduled only if BONUS_SPIN is active, and only
    /// after the cooldown starts, so it uses the new end time and the next spinner type.
    /// </summary>
    void CompleteCurrentSpinner()
    {
        _progressData.index++;
        if (_progressData.index >= TOTAL_SPINNERS)
        {
            _progressData.index = 0;
        }

        StartCooldown();
        spinButtonState = SpinState.Cooldown;

        if (Singleton<LocalNotificationManager>.Instance.IsNotificationActive(LocalNotificationType.BONUS_SPIN))
        {
            ScheduleNotification();
        }
    }

    /// <summary>
    /// One color per spinner type, with white for any unlisted value.
    /// </summary>
    public Color GetColorByType(SpinnerType type)
    {
        switch (type)
        {
            case SpinnerType.SmallSpinner:
                return new Color32(41, 143, 202, 255);
            case SpinnerType.JackpotSpinner:
                return new Color32(255, 190, 0, 255);
            case SpinnerType.PaidSpinner1:
                return new Color32(198, 198, 198, 255);
            case SpinnerType.PaidSpinner10:
                return new Color32(255, 162, 0, 255);
            case SpinnerType.PaidSpinner30:
                return new Color32(208, 0, 191, 255);
            default:
                return Color.white;
        }
    }

    public void UnScheduleNotification()
    {
        Singleton<LocalNotificationManager>.Instance.UnScheduleNotification(LocalNotificationType.BONUS_SPIN);
    }

    /// <summary>
    /// Chooses the message for the next free spin, so after the fifth spin of a cycle it announces
    /// the jackpot; the notification fires at cooldownEndTime.
    /// </summary>
    public void ScheduleNotification()
    {
        SpinnerType nextFreeSpinnerType =  GetCurrentFreeSpinnerType();
        string title = LanguageManager.GetText("POKER_WORLD");
        string message = string.Empty;
        switch (nextFreeSpinnerType)
        {
            case SpinnerType.SmallSpinner:
                message = LanguageManager.GetText("SPIN_NOTIFICATION");
                break;
            case SpinnerType.JackpotSpinner:
                message = LanguageManager.GetText("JACKPOT_SPIN_NOTIFICATION");
                break;
        }

        Singleton<LocalNotificationManager>.Instance.ScheduleLocalNotification(LocalNotificationType.BONUS_SPIN, title, message, _progressData.cooldownEndTime);
    }

    /// <summary>
    /// For example, RealTime 1000 gives cooldownEndTime 15400 (1000 + 14400).
    /// </summary>
    void StartCooldown()
    {
        _progressData.cooldownEndTime = Singleton<TimeManager>.Instance.RealTime + COOLDOWN_DURATION;
        Save();
    }

    /// <summary>
    /// Missing save data, or JSON that parses to null, falls back to fresh data with index 0 and
    /// cooldownEndTime 0.
    /// </summary>
    void Load()
    {
        string json = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);
        if (string.IsNullOrEmpty(json))
        {
            CreateNewProgressData();
        }
        else
        {
            _progressData = JsonUtility.FromJson<SpinnerProgressData>(json);

            if (_progressData == null)
            {
                CreateNewProgressData();
            }
        }
    }

    void CreateNewProgressData()
    {
        _progressData = new SpinnerProgressData();
    }

    /// <summary>
    /// Writes the whole progress record under SAVE_KEY; StartCooldown is its only caller.
    /// </summary>
    void Save()
    {
        string json = JsonUtility.ToJson(_progressData);
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, json);
    }
}
