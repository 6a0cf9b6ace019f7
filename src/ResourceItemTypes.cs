/// <summary>
/// Holds four string constants whose values match their names: Poker, IAP, FreeChips, StatusSymbol.
/// </summary>
internal class ResourceItemTypes
{
	public const string Poker = "Poker";

	public const string IAP = "IAP";

	public const string FreeChips = "FreeChips";

	public const string StatusSymbol = "StatusSymbol";
}
