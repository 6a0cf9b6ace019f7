// Stand-in for the Unity engine: UnityEngine.SocialPlatforms, a namespace the program only names in `using`.
namespace UnityEngine.SocialPlatforms
{
    internal class NamespaceMarker { }
}
