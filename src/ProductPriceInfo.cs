/// <summary>
/// A store's price for one product id. priceString is null when no price is known.
/// </summary>
public class ProductPriceInfo
{
    public float price;
    public string priceString;
    public string priceCurrencyCode;
}
