using UnityEngine;

/// <summary>
/// One special offer: what it gives (product, built by ShopManager.GetOffer from the shop pack at
/// minShopProductIndex with increasePercentage more), how it looks, and its activation state. The
/// same object sits in OfferSaveData.offers and, while its timer runs, in activeOffers.
/// </summary>
[System.Serializable]
public class OfferData
{
    /// <summary>
    /// "&lt;CLUSTER&gt;_&lt;TYPE&gt;" for cluster offers, the type name for others.
    /// </summary>
    public string id;
    public OfferType type;

    public string titleKey;
    public string subTitleKey;
    public string title;
    public string subTitle;
    public Color titleTextColor;
    public Color subtitleTextColor;
    public Color freeTextColor;
    public Color backGradientColor;
    public Color backgroundColor;

    /// <summary>
    /// Picture shown instead of the chip and ticket art; empty for none.
    /// </summary>
    public string imageUrl;

    /// <summary>
    /// Extra chips or tickets in percent over the regular pack; 100 doubles it.
    /// </summary>
    public int increasePercentage;

    /// <summary>
    /// Index in the shop's shown pack list of the pack the offer is based on (0 is the cheapest).
    /// </summary>
    public int minShopProductIndex;

    /// <summary>
    /// Inventory item the offer gives instead of chips or tickets (a spin token id), and how many.
    /// </summary>
    public string productId;
    public int productAmount;

    /// <summary>
    /// Seconds the offer runs once activated.
    /// </summary>
    public int duration;

    /// <summary>
    /// Unix seconds at which the running activation ends.
    /// </summary>
    public long expireTime;
    public int activations;

    /// <summary>
    /// 0 means no limit.
    /// </summary>
    public int maxActivations;

    public ShopProduct product;
}
