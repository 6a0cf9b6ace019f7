/// <summary>
/// Holds the parsed payment result; OnPurchaseResult reads status and error.
/// </summary>
public class FacebookPurchaseResponse
{
    public string payment_id;
    public string status;
    public bool cancelled;
    public string error;
    public string callback_id;
}
