using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the status symbol categories from its prefab and sells the symbols: chips are paid for
/// reputation. Ownership is saved per symbol id; every other state is worked out again from the
/// save and the player's level, so the prefab's list stays the only definition.
/// </summary>
public class StatusSymbolManager : MonoBehaviour
{
    private const string OWNED_SAVE_KEY_PREFIX = "StatusSymbolOwned_";

    public static System.Action<StatusSymbolInfo> OnSymbolStateChanged;
    public static System.Action<StatusSymbolCategory> OnCategoryCompleted;

    private static StatusSymbolManager _instance;

    public static StatusSymbolManager Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private List<StatusSymbolCategory> _categories = new List<StatusSymbolCategory>();

    public List<StatusSymbolCategory> CategoryList
    {
        get { return _categories; }
    }

    private void Awake()
    {
        // A copy from a later load destroys itself, so the events and states belong to one list.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Init()
    {
        // The prefab lists each symbol under its category only, so the type is copied down here.
        for (int i = 0; i < _categories.Count; i++)
        {
            for (int j = 0; j < _categories[i].items.Count; j++)
            {
                _categories[i].items[j].type = _categories[i].type;
            }
        }

        UpdateStates(false);

        // Levels come with reputation, so a change can open a category.
        GameEvents.OnUserReputationChanged += OnUserReputationChanged;
        GameEvents.OnUserLevelUp += OnUserLevelUp;
    }

    private void OnDestroy()
    {
        if (_instance != this)
        {
            return;
        }

        GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
        GameEvents.OnUserLevelUp -= OnUserLevelUp;
        _instance = null;
    }

    private void OnUserReputationChanged(float before, float current)
    {
        UpdateStates(true);
    }

    private void OnUserLevelUp(int level)
    {
        UpdateStates(true);
    }

    /// <summary>
    /// Refreshes the states before the menu draws its tiles.
    /// </summary>
    public void MenuOpened()
    {
        UpdateStates(true);
    }

    /// <summary>
    /// Nothing is held for the open menu, so there is nothing to release; the states stay current
    /// through the reputation and level events.
    /// </summary>
    public void MenuClosed()
    {
    }

    public StatusSymbolCategory GetCategory(StatusSymbolType type)
    {
        for (int i = 0; i < _categories.Count; i++)
        {
            if (_categories[i].type == type)
            {
                return _categories[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The category's own list, in buying order; empty for a type no category has.
    /// </summary>
    public List<StatusSymbolInfo> GetStatusSymbolListByType(StatusSymbolType type)
    {
        StatusSymbolCategory category = GetCategory(type);
        return category != null ? category.items : new List<StatusSymbolInfo>();
    }

    public bool UserOwnsItem(string id)
    {
        return Singleton<SaveAndLoadProxy>.Instance.LoadInt(OWNED_SAVE_KEY_PREFIX + id) == 1;
    }

    public bool UserOwnsItem(StatusSymbolInfo info)
    {
        return info != null && UserOwnsItem(info.id);
    }

    /// <summary>
    /// Buys the symbol: takes its chips, adds its reputation and marks it owned. Refused (false)
    /// when it is not on sale or the player has fewer chips than its price. The symbol is looked up
    /// by id, so a copy of its info from a menu buys the manager's own entry.
    /// </summary>
    public bool OwnStatusSymbol(StatusSymbolInfo info)
    {
        StatusSymbolInfo symbol = info != null ? GetStatusSymbol(info.id) : null;

        if (symbol == null || symbol.state != StatusSymbolState.AVAILABLE)
        {
            Debug.LogError("[StatusSymbolManager] OwnStatusSymbol: symbol not on sale " + (info != null ? info.id : "null"));
            return false;
        }

        if (PlayerManager.Instance.UserChips < symbol.chips)
        {
            Debug.Log("[StatusSymbolManager] OwnStatusSymbol: not enough chips for " + symbol.id);
            return false;
        }

        // Saved before the events, so every listener already reads the symbol as owned.
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(OWNED_SAVE_KEY_PREFIX + symbol.id, 1);
        PlayerManager.Instance.UserChips -= symbol.chips;
        PlayerManager.Instance.UserReputation += symbol.reputation;
        UpdateStates(true);

        GameEvents.StatusSymbolBought(symbol);

        StatusSymbolCategory category = GetCategory(symbol.type);
        if (category != null && IsCategoryOwned(category) && OnCategoryCompleted != null)
        {
            OnCategoryCompleted(category);
        }

        return true;
    }

    private StatusSymbolInfo GetStatusSymbol(string id)
    {
        for (int i = 0; i < _categories.Count; i++)
        {
            for (int j = 0; j < _categories[i].items.Count; j++)
            {
                if (_categories[i].items[j].id == id)
                {
                    return _categories[i].items[j];
                }
            }
        }

        return null;
    }

    private bool IsCategoryOwned(StatusSymbolCategory category)
    {
        for (int i = 0; i < category.items.Count; i++)
        {
            if (!UserOwnsItem(category.items[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Owned symbols stay owned; in a category below the player's level the rest are LOCKED;
    /// otherwise the first symbol not owned is on sale and the ones after it wait. Listeners hear
    /// only about symbols whose state really changed.
    /// </summary>
    private void UpdateStates(bool notify)
    {
        int userLevel = Singleton<LevelManager>.Instance.GetUserLevel();

        for (int i = 0; i < _categories.Count; i++)
        {
            StatusSymbolCategory category = _categories[i];
            bool categoryLocked = category.userLevel > userLevel;
            bool previousOwned = true;

            for (int j = 0; j < category.items.Count; j++)
            {
                StatusSymbolInfo symbol = category.items[j];
                StatusSymbolState state;

                if (UserOwnsItem(symbol))
                {
                    state = StatusSymbolState.OWNED;
                }
                else if (categoryLocked)
                {
                    state = StatusSymbolState.LOCKED;
                }
                else if (previousOwned)
                {
                    state = StatusSymbolState.AVAILABLE;
                }
                else
                {
                    state = StatusSymbolState.UNAVAILABLE;
                }

                previousOwned = state == StatusSymbolState.OWNED;

                if (symbol.state != state)
                {
                    symbol.state = state;

                    if (notify && OnSymbolStateChanged != null)
                    {
                        OnSymbolStateChanged(symbol);
                    }
                }
            }
        }
    }
}
