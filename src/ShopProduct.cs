/// <summary>
/// One buyable pack as the shop shows and sells it. The store proxies fill in the price fields;
/// offers are copies with more chips or tickets, and two offers may share a store id and amounts,
/// so a purchase is matched to an offer on id, chips, tickets and type together.
/// </summary>
[System.Serializable]
public class ShopProduct
{
    /// <summary>
    /// Store product id (ShopProductId).
    /// </summary>
    public string id;
    public ShopProductCurrencyType currencyType;
    public int chips;
    public int tickets;

    /// <summary>
    /// The regular amount while a scheduled discount adds to chips or tickets; 0 without one.
    /// </summary>
    public int discountAmount;
    public int percentageFree;
    public ShopProductTag tag;

    public float price;
    public string priceString;
    public string priceCurrencyCode;

    /// <summary>
    /// Analytics kind: the currency name for shop packs, the offer type name for offers, "SPINNER"
    /// for spin packs.
    /// </summary>
    public string type;

    /// <summary>
    /// Inventory item a product gives besides chips and tickets: productType is the
    /// ShopProductCurrencyType name (e.g. "SPIN_TOKEN"), productId the item id, productAmount the count.
    /// </summary>
    public string productType;
    public string productId;
    public int productAmount;
}
