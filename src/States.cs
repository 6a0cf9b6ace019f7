/// <summary>
/// Betting-round names, held as string constants.
/// </summary>
public class States{
    public const string PREFLOP = "preflop";
    public const string FLOP = "flop";
    public const string TURN = "turn";
    public const string RIVER = "river";
}
