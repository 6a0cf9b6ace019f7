/// <summary>
/// Wraps the products array read from the Graph response's "data" key.
/// </summary>
public class FacebookProductListResponse
{
    public FacebookProduct[] data;
}
