using System;

/// <summary>
/// The saved poker match (key "PokerGameSaveData"): the spot, the match settings, the table and the
/// bots' memory, so the match can resume where it stopped.
/// </summary>
[Serializable]
public class PokerGameSaveData
{
    public SpotSavedata spotSaveData;
    public MatchInfo matchInfo;
    public PokerGameData pokerGameData;
    public PokerMemory pokerMemory;
    public LastHandResultDataList lastHandResultData;
}
