/// <summary>
/// The script data the backend keeps on a player; the friend lists read it from the backend's
/// JSON, so the field name must match the key.
/// </summary>
[System.Serializable]
public class ScriptData
{
    public PlayerData playerData;
}
