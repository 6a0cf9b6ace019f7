/*
 * Fields filled by JsonUtility from a remote settings string for an offer.
 */
using UnityEngine;

public class RemoveAdsOfferRemoteSetting
{
    public int minShopProductIndex;
    public int increasePercentage;
    public int intervalShowAds;
}
