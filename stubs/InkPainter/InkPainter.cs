// Stand-in for InkPainter's sample scripts: the game only imports the namespace. A namespace without a type
// doesn't reach the game's assembly, so it holds one empty internal marker.
namespace Es.InkPainter.Sample
{
    static class NamespaceMarker { }
}
