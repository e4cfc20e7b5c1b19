// Stand-in for A* Pathfinding Project: the game only imports the namespace. A namespace without a type
// doesn't reach the game's assembly, so it holds one empty internal marker.
namespace Pathfinding
{
    static class NamespaceMarker { }
}
