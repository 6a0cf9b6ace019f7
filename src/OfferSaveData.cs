using System.Collections.Generic;

/// <summary>
/// Saved offer state of OfferManager: every offer ever built (for its activation count) and the
/// ones whose timer is running.
/// </summary>
[System.Serializable]
public class OfferSaveData
{
    public List<OfferData> activeOffers = new List<OfferData>();
    public List<OfferData> offers = new List<OfferData>();
    public bool hasSeenOutOfChipsOffer;
}
