using System;

/// <summary>
/// One seasonal bot avatar in the remote SEASONAL_BOTS settings: an item id and its weight in the
/// random draw.
/// </summary>
[Serializable]
public class Avatar
{
    public string id;
    public float percentage;
}
