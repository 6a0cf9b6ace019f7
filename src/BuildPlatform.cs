/// <summary>
/// The store/platform a build is made for; GameManager.buildPlatform picks the connectors and
/// store links.
/// </summary>
public enum BuildPlatform
{
    GooglePlay,
    iOS,
    Steam,
    Gameroom,
    CaptureBuild
}
