// Stand-in for the Unity engine and the game's plug-ins: namespaces that src imports without
// using anything in them. A namespace exists only through a type, so each holds an empty one.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker
    {
    }
}

namespace Plugins.SharedLogic
{
    internal static class NamespaceMarker
    {
    }
}

namespace TDBoardData
{
    internal static class NamespaceMarker
    {
    }
}
