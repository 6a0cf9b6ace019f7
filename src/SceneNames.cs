/// <summary>
/// Names of the scenes loaded by name through SceneLoader.
/// </summary>
public static class SceneNames
{
    public const string WORLD_SCENE = "World";
}
