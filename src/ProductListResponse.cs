/// <summary>
/// Reply of the Steam product list request.
/// </summary>
[System.Serializable]
public class ProductListResponse
{
    public SteamProduct[] packages;
}
