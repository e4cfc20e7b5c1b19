// Stand-in for TextMeshPro's TMPro_EventManager: only TEXT_CHANGED_EVENT, fired when a TMP_Text gets a new text.
using System;
using System.Collections.Generic;

namespace TMPro
{
    public static class TMPro_EventManager
    {
        public static readonly FastAction<UnityEngine.Object> TEXT_CHANGED_EVENT = new FastAction<UnityEngine.Object>();
    }

    public class FastAction<A>
    {
        readonly List<Action<A>> listeners = new List<Action<A>>();

        public void Add(Action<A> rhs)
        {
            if (!listeners.Contains(rhs)) listeners.Add(rhs);
        }

        public void Remove(Action<A> rhs)
        {
            listeners.Remove(rhs);
        }

        public void Call(A a)
        {
            foreach (var l in listeners.ToArray()) l(a);
        }
    }
}
