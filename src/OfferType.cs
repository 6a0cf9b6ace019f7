/// <summary>
/// Kinds of special offer; the name is part of each offer id and of its analytics, so values are
/// never renamed. Stored as its int in the offer save.
/// </summary>
public enum OfferType
{
    OUT_OF_CHIPS,
    OUT_OF_TICKETS,
    START_CLUSTER_PACK,

    /// <summary>
    /// Added to the shop by RemoveAdsOfferTrigger after interstitials; buying it, like any paid
    /// purchase, turns the ads off.
    /// </summary>
    REMOVE_ADS
}
