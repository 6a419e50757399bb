// Stand-ins for namespaces that src/ imports but uses no type from (PridaRio, DefaultCollection,
// BayatGames.SaveGameFree.Examples). An empty namespace is not kept in an assembly, so each holds
// one internal marker type, which is enough for a `using` in another assembly to compile.

namespace PridaRio
{
    internal static class NamespaceMarker
    {
    }
}

namespace DefaultCollection
{
    internal static class NamespaceMarker
    {
    }
}

namespace BayatGames.SaveGameFree.Examples
{
    internal static class NamespaceMarker
    {
    }
}
