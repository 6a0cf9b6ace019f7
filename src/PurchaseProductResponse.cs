/// <summary>
/// Reply of the Steam purchase and verify requests; status "failed" means no purchase.
/// </summary>
[System.Serializable]
public class PurchaseProductResponse
{
    public string status;
}
