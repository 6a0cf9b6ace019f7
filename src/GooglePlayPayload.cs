/// <summary>
/// Wrapper class for the "Payload" element the response if purchase is made with google play.
/// </summary>
class GooglePlayPayload
{
    public string json;

    public string signature;
}
