/// <summary>
/// One entry of the product catalogue held by the ShopManager prefab. The list price is shown when
/// the store reports none.
/// </summary>
[System.Serializable]
public class ShopProductConfig
{
    public string id;
    public ShopProductType productType;
    public int chips;
    public int tickets;
    public int percentageFree;
    public ShopProductTag tag;
    public float price;
    public string priceString;
    public string priceCurrencyCode;
}
