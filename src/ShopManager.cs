using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: made from the "ShopManager" prefab, whose lists are the product catalogue. It hands the
/// products to the store of the build platform ("shopInit"), sends purchases there
/// ("shopPurchaseProduct") and, when a store reports a paid purchase, credits the chips or tickets,
/// counts the purchase and raises OnShopProductBought (Inventory adds spin tokens from it).
/// </summary>
public class ShopManager : MonoBehaviour
{
    [System.Serializable]
    public class ShopSaveData
    {
        public int productBoughtAmount;
        public float totalMoneySpend;
    }

    public delegate void ShopProductBoughtDelegate(ShopProduct shopProduct);

    /// <summary>
    /// Raised once per paid purchase, after the chips and tickets are credited.
    /// </summary>
    public static ShopProductBoughtDelegate OnShopProductBought;

    /// <summary>
    /// Raised when a store answers a purchase without payment; nothing is credited.
    /// </summary>
    public static System.Action<ShopProduct, PurchaseFailedReason> OnShopProductPurchaseFailed;

    private const string SAVE_KEY = "ShopSaveData";

    /// <summary>
    /// Packs a shop page shows; the shop update indexes run 0..MAX_SHOP_UPDATE_INDEX, the entries of the spinner's
    /// multiplier lists.
    /// </summary>
    private const int SHOP_PAGE_SIZE = 6;
    private const int MAX_SHOP_UPDATE_INDEX = 6;

    /// <summary>
    /// Money spent (in the store's currency) above which a player moves up a paying segment.
    /// </summary>
    private static readonly float[] PAYING_SEGMENT_LIMITS = { 0f, 10f, 50f, 100f };

    private static ShopManager _instance;

    [SerializeField]
    private List<ShopProductConfig> m_ChipProducts = new List<ShopProductConfig>();
    [SerializeField]
    private List<ShopProductConfig> m_TicketProducts = new List<ShopProductConfig>();

    // Built once from the catalogue and shared with the store proxies, which write the store's
    // prices into them; index i belongs to config i.
    private List<ShopProduct> _chipShopProductList = new List<ShopProduct>();
    private List<ShopProduct> _ticketShopProductList = new List<ShopProduct>();

    private Dictionary<string, ProductPriceInfo> _priceInfos = new Dictionary<string, ProductPriceInfo>();
    private bool _storeReady;
    private ShopProduct _pendingPurchase;
    private ShopSaveData _data;

    public static ShopManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// How far the shop has moved up with the player's region: chip pages start at this pack and
    /// spinner prizes use it as their multiplier index. Region counts from 1, so region 1 is index 0.
    /// </summary>
    public int ShopUpdateIndex
    {
        get { return Mathf.Clamp(GameProgressInfo.Instance.Region - 1, 0, MAX_SHOP_UPDATE_INDEX); }
    }

    public float TotalMoneySpend
    {
        get { return _data.totalMoneySpend; }
    }

    private void Awake()
    {
        _instance = this;

        Load();

        for (int i = 0; i < m_ChipProducts.Count; i++)
        {
            _chipShopProductList.Add(CreateProduct(m_ChipProducts[i], ShopProductCurrencyType.CHIPS));
        }

        for (int i = 0; i < m_TicketProducts.Count; i++)
        {
            _ticketShopProductList.Add(CreateProduct(m_TicketProducts[i], ShopProductCurrencyType.TICKET));
        }

        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        APIManager.OnAPIActionFail += OnAPIActionFail;
    }

    /// <summary>
    /// Runs after GameManager has started the connectors, so the store of the platform is there to
    /// receive the products.
    /// </summary>
    private void Start()
    {
        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.SHOP_INIT, _chipShopProductList, _ticketShopProductList);
    }

    private void OnDestroy()
    {
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
        APIManager.OnAPIActionFail -= OnAPIActionFail;

        if (_instance == this)
        {
            _instance = null;
        }
    }

    private ShopProduct CreateProduct(ShopProductConfig config, ShopProductCurrencyType currencyType)
    {
        ShopProduct product = new ShopProduct();
        product.id = config.id;
        product.currencyType = currencyType;
        product.chips = config.chips;
        product.tickets = config.tickets;
        product.percentageFree = config.percentageFree;
        product.tag = config.tag;
        product.type = currencyType.ToString();
        SetListPrice(product, config);
        return product;
    }

    private void SetListPrice(ShopProduct product, ShopProductConfig config)
    {
        product.price = config.price;
        product.priceString = config.priceString;
        product.priceCurrencyCode = config.priceCurrencyCode;
    }

    #region Store replies

    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, params object[] args)
    {
        switch (actionName)
        {
            case APIActionList.SHOP_INIT:
                OnStoreInitialized(args.Length > 2 ? args[2] as Dictionary<string, ProductPriceInfo> : null);
                break;

            case APIActionList.SHOP_PURCHASE_PRODUCT:
                OnProductPurchased(args.Length > 0 ? args[0] as ShopProduct : null);
                break;
        }
    }

    private void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, params object[] args)
    {
        switch (actionName)
        {
            case APIActionList.SHOP_INIT:
                Debug.Log("ShopManager; store not initialized: " + message);
                break;

            case APIActionList.SHOP_PURCHASE_PRODUCT:
                PurchaseFailedReason reason = args.Length > 0 && args[0] is PurchaseFailedReason ? (PurchaseFailedReason)args[0] : PurchaseFailedReason.ERROR;
                OnPurchaseFailed(reason);
                break;
        }
    }

    /// <summary>
    /// The proxies have written the store's prices into the products; a product the store gave no
    /// price string keeps its list price.
    /// </summary>
    private void OnStoreInitialized(Dictionary<string, ProductPriceInfo> priceInfos)
    {
        if (priceInfos != null)
        {
            _priceInfos = priceInfos;
        }

        for (int i = 0; i < _chipShopProductList.Count; i++)
        {
            UpdatePrice(_chipShopProductList[i]);
        }

        for (int i = 0; i < _ticketShopProductList.Count; i++)
        {
            UpdatePrice(_ticketShopProductList[i]);
        }

        _storeReady = true;
    }

    /// <summary>
    /// Credits what the product gives before raising OnShopProductBought, so listeners that add
    /// their own rewards (spinner packs, spin tokens) are not counted twice.
    /// </summary>
    private void OnProductPurchased(ShopProduct shopProduct)
    {
        _pendingPurchase = null;

        if (shopProduct == null)
        {
            return;
        }

        if (shopProduct.chips > 0)
        {
            PlayerManager.Instance.UserChips += shopProduct.chips;
        }

        if (shopProduct.tickets > 0)
        {
            PlayerManager.Instance.UserTickets += shopProduct.tickets;
        }

        _data.productBoughtAmount++;
        _data.totalMoneySpend += shopProduct.price;
        Save();

        Debug.Log("ShopManager; bought " + shopProduct.id + ", chips: " + shopProduct.chips + ", tickets: " + shopProduct.tickets);

        if (OnShopProductBought != null)
        {
            OnShopProductBought(shopProduct);
        }
    }

    /// <summary>
    /// A cancel by the player is only logged; a lost connection or a store error is shown.
    /// </summary>
    private void OnPurchaseFailed(PurchaseFailedReason reason)
    {
        ShopProduct shopProduct = _pendingPurchase;
        _pendingPurchase = null;

        Debug.Log("ShopManager; purchase failed: " + reason);

        switch (reason)
        {
            case PurchaseFailedReason.NO_INTERNET:
                Singleton<InternetConnection>.Instance.ShowNoInternetConnectionMessage();
                break;
            case PurchaseFailedReason.ERROR:
                MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("PURCHASE_FAILED_TITLE").ToUpper(), LanguageManager.GetText("PURCHASE_FAILED_MESSAGE"));
                break;
        }

        if (OnShopProductPurchaseFailed != null)
        {
            OnShopProductPurchaseFailed(shopProduct, reason);
        }
    }

    #endregion

    #region Public API

    /// <summary>
    /// Asks the store of the build platform to sell the product; the answer comes back through
    /// APIManager. Before the store has taken the product list there is nothing to sell.
    /// </summary>
    public void PurchaseProduct(ShopProduct shopProduct)
    {
        if (shopProduct == null)
        {
            return;
        }

        _pendingPurchase = shopProduct;

        if (!_storeReady)
        {
            OnPurchaseFailed(PurchaseFailedReason.ERROR);
            return;
        }

        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.SHOP_PURCHASE_PRODUCT, shopProduct);
    }

    /// <summary>
    /// Up to count packs of one currency from the current shop update index, with any running
    /// scheduled discount applied; null until the store has loaded.
    /// </summary>
    public List<ShopProduct> GetProductList(int count, ShopProductCurrencyType currencyType)
    {
        if (!_storeReady)
        {
            return null;
        }

        List<ShopProductConfig> configs = GetProductConfigList(currencyType);
        List<ShopProduct> products = GetShopProducts(currencyType);
        int start = GetPageStart(count, configs.Count);
        int percentage = GetActiveDiscountPercentage();

        List<ShopProduct> result = new List<ShopProduct>();
        for (int i = start; i < configs.Count && result.Count < count; i++)
        {
            ApplyDiscount(products[i], configs[i], percentage);
            result.Add(products[i]);
        }

        return result;
    }

    public List<ShopProductConfig> GetProductConfigList(ShopProductCurrencyType currencyType)
    {
        switch (currencyType)
        {
            case ShopProductCurrencyType.CHIPS:
                return m_ChipProducts;
            case ShopProductCurrencyType.TICKET:
                return m_TicketProducts;
            default:
                return new List<ShopProductConfig>();
        }
    }

    /// <summary>
    /// A new product for the offer: the regular pack at the offer's index of the shown page, with
    /// increasePercentage more chips or tickets (a spin token offer gives its tokens instead) at the
    /// same price. A golden chip pack's offer is sold as its "offerpack" twin, the store product
    /// UnityInAppAPIProxy registers for offers.
    /// </summary>
    public ShopProduct GetOffer(OfferData offerData)
    {
        ShopProductCurrencyType currencyType = offerData.type == OfferType.OUT_OF_TICKETS ? ShopProductCurrencyType.TICKET : ShopProductCurrencyType.CHIPS;
        List<ShopProductConfig> configs = GetProductConfigList(currencyType);

        ShopProduct offer = new ShopProduct();
        offer.type = offerData.type.ToString();
        offer.tag = ShopProductTag.NONE;
        offer.currencyType = currencyType;
        offer.percentageFree = offerData.increasePercentage;

        if (configs.Count == 0)
        {
            return offer;
        }

        int start = GetPageStart(SHOP_PAGE_SIZE, configs.Count);
        int index = Mathf.Clamp(start + offerData.minShopProductIndex, start, configs.Count - 1);
        ShopProductConfig config = configs[index];

        offer.id = config.productType == ShopProductType.GOLDEN_CHIP_PACK ? config.id.Replace("chipspack", "offerpack") : config.id;
        SetListPrice(offer, config);
        UpdatePrice(offer);

        if (!string.IsNullOrEmpty(offerData.productId))
        {
            offer.currencyType = ShopProductCurrencyType.SPIN_TOKEN;
            offer.productType = ShopProductCurrencyType.SPIN_TOKEN.ToString();
            offer.productId = offerData.productId;
            offer.productAmount = offerData.productAmount;
        }
        else
        {
            offer.chips = Increase(config.chips, offerData.increasePercentage);
            offer.tickets = Increase(config.tickets, offerData.increasePercentage);
        }

        return offer;
    }

    /// <summary>
    /// Never null; priceString stays null for an id neither the store nor the catalogue prices.
    /// </summary>
    public ProductPriceInfo GetPriceInfo(string id)
    {
        ProductPriceInfo priceInfo;
        if (_priceInfos.TryGetValue(id, out priceInfo) && !string.IsNullOrEmpty(priceInfo.priceString))
        {
            return priceInfo;
        }

        ShopProductConfig config = GetConfig(id);
        priceInfo = new ProductPriceInfo();
        if (config != null)
        {
            priceInfo.price = config.price;
            priceInfo.priceString = config.priceString;
            priceInfo.priceCurrencyCode = config.priceCurrencyCode;
        }

        return priceInfo;
    }

    /// <summary>
    /// Writes the current price of the product's store id into it and returns it.
    /// </summary>
    public ShopProduct UpdatePrice(ShopProduct shopProduct)
    {
        ProductPriceInfo priceInfo = GetPriceInfo(shopProduct.id);
        if (priceInfo.priceString != null)
        {
            shopProduct.price = priceInfo.price;
            shopProduct.priceString = priceInfo.priceString;
            shopProduct.priceCurrencyCode = priceInfo.priceCurrencyCode;
        }

        return shopProduct;
    }

    public int GetProductBoughtAmount()
    {
        return _data.productBoughtAmount;
    }

    /// <summary>
    /// 0 for a player who never paid, then one step up per limit of PAYING_SEGMENT_LIMITS passed.
    /// </summary>
    public int GetUserPayingSegment()
    {
        int segment = 0;
        for (int i = 0; i < PAYING_SEGMENT_LIMITS.Length; i++)
        {
            if (_data.totalMoneySpend > PAYING_SEGMENT_LIMITS[i])
            {
                segment = i + 1;
            }
        }

        return segment;
    }

    #endregion

    #region Helpers

    private List<ShopProduct> GetShopProducts(ShopProductCurrencyType currencyType)
    {
        return currencyType == ShopProductCurrencyType.TICKET ? _ticketShopProductList : _chipShopProductList;
    }

    /// <summary>
    /// The page moves up one pack per shop update index, but never past the last full page.
    /// </summary>
    private int GetPageStart(int count, int total)
    {
        return Mathf.Clamp(ShopUpdateIndex, 0, Mathf.Max(0, total - count));
    }

    private ShopProductConfig GetConfig(string id)
    {
        ShopProductConfig config = m_ChipProducts.Find(c => c.id == id);
        if (config == null)
        {
            config = m_TicketProducts.Find(c => c.id == id);
        }

        return config;
    }

    private int GetActiveDiscountPercentage()
    {
        ScheduledDiscountManager discountManager = Singleton<ScheduledDiscountManager>.Instance;
        if (discountManager.GetDiscountActiveTimer > 0)
        {
            return discountManager.GetDiscountPercentage;
        }

        return 0;
    }

    /// <summary>
    /// A running discount gives percentage more of the pack's currency for the same price; the
    /// regular amount is kept in discountAmount for the card to show.
    /// </summary>
    private void ApplyDiscount(ShopProduct product, ShopProductConfig config, int percentage)
    {
        product.chips = Increase(config.chips, percentage);
        product.tickets = Increase(config.tickets, percentage);

        if (percentage > 0)
        {
            product.discountAmount = product.currencyType == ShopProductCurrencyType.TICKET ? config.tickets : config.chips;
        }
        else
        {
            product.discountAmount = 0;
        }
    }

    private int Increase(int amount, int percentage)
    {
        return (int)(amount + (long)amount * percentage / 100);
    }

    #endregion

    #region Saving

    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_data));
    }

    private void Load()
    {
        string json = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);
        _data = string.IsNullOrEmpty(json) ? new ShopSaveData() : JsonUtility.FromJson<ShopSaveData>(json);
    }

    #endregion
}
