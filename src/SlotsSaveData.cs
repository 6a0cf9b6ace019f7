using System;
using IxdeTo.PokerWorld.Slots;

/// <summary>
/// One saved slots session: the table it was started for and the machine's bet and latest win.
/// </summary>
[Serializable]
public class SlotsSaveData
{
    public SlotsInfo slotsInfo;
    public GameData gameData;
}
