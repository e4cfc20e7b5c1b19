// Stand-in for UniRx: the game only names UniRx.Tuple<T1, T2, T3> as the key type of a dictionary it
// never fills, so the type has no members.
namespace UniRx
{
    public struct Tuple<T1, T2, T3>
    {
    }
}
