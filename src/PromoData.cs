/// <summary>
/// Reply of the promo request: the one long promo code the server currently accepts.
/// </summary>
[System.Serializable]
public class PromoData
{
    public string promoCode;
}
