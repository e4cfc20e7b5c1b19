// Stand-in for UnityEngine.Rendering: the game's using names this namespace and uses nothing in it, so
// SortingGroup is here with no members.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
    }
}
