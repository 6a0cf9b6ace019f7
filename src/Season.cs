/// <summary>
/// Season of the seasonal bots. The lowercased name prefixes their avatar ids ("christmas_avatar_1")
/// and the value is part of their player ids, so values must not be reordered.
/// </summary>
public enum Season
{
    Christmas
}
