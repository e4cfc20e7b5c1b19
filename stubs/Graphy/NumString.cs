// Stand-in for Graphy's number formatting: the game only imports the namespace. A namespace without a type
// doesn't reach the game's assembly, so it holds one empty internal marker.
namespace Tayx.Graphy.Utils.NumString
{
    static class NamespaceMarker { }
}
