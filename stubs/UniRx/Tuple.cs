// Stand-in for UniRx: the game only uses UniRx.Tuple<T1, T2, T3> as a dictionary key (equal by its items).
using System.Collections.Generic;

namespace UniRx
{
    public struct Tuple<T1, T2, T3> : System.IEquatable<Tuple<T1, T2, T3>>
    {
        readonly T1 item1;
        readonly T2 item2;
        readonly T3 item3;

        public Tuple(T1 item1, T2 item2, T3 item3)
        {
            this.item1 = item1;
            this.item2 = item2;
            this.item3 = item3;
        }

        public T1 Item1 { get { return item1; } }
        public T2 Item2 { get { return item2; } }
        public T3 Item3 { get { return item3; } }

        public bool Equals(Tuple<T1, T2, T3> other)
        {
            return EqualityComparer<T1>.Default.Equals(item1, other.item1)
                && EqualityComparer<T2>.Default.Equals(item2, other.item2)
                && EqualityComparer<T3>.Default.Equals(item3, other.item3);
        }

        public override bool Equals(object obj)
        {
            return obj is Tuple<T1, T2, T3> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(item1, item2, item3);
        }
    }
}
