/// <summary>
/// Holds three string constants whose values match their names: Chips, Tickets, Status.
/// </summary>
internal class ResourceTypes
{
	public const string Chips = "Chips";

	public const string Tickets = "Tickets";

	public const string Status = "Status";
}
