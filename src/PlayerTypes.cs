/// <summary>
/// A bot's playing style: loose or tight (spelled "thight"), aggressive or passive. The order is the
/// one PlayerManager draws from with Random.Range(0, 4).
/// </summary>
public enum PlayerTypes
{
    loose_a,
    loose_p,
    thight_a,
    thight_p
}
