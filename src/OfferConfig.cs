using System.Collections.Generic;

/// <summary>
/// Offers that are set up in advance rather than built on the spot: one starter pack per cluster,
/// a double chips pack based on the cheapest shown pack, offered once.
/// </summary>
public class OfferConfig
{
    private const int START_CLUSTER_PACK_INCREASE_PERCENTAGE = 100;
    private const int START_CLUSTER_PACK_DURATION = 24 * 60 * 60;

    public Dictionary<OfferType, Dictionary<ClusterID, OfferData>> offerDict = new Dictionary<OfferType, Dictionary<ClusterID, OfferData>>();

    public OfferConfig()
    {
        Dictionary<ClusterID, OfferData> startClusterPacks = new Dictionary<ClusterID, OfferData>();

        for (int i = (int)ClusterID.CLUSTER0; i <= (int)ClusterID.CLUSTER6; i++)
        {
            startClusterPacks[(ClusterID)i] = new OfferData
            {
                type = OfferType.START_CLUSTER_PACK,
                titleKey = "SPECIAL_CHIPS_OFFER",
                subTitleKey = "SPECIAL_CHIPS_OFFER_SUBTITLE",
                increasePercentage = START_CLUSTER_PACK_INCREASE_PERCENTAGE,
                minShopProductIndex = 0,
                duration = START_CLUSTER_PACK_DURATION,
                maxActivations = 1
            };
        }

        offerDict[OfferType.START_CLUSTER_PACK] = startClusterPacks;
    }
}
