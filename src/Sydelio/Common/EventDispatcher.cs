using System;
using System.Collections.Generic;

namespace Sydelio.Common
{
    /// <summary>
    /// The game's event hub. A key is an enum value, an int or a string; enum keys are stored by
    /// their int, so every key set keeps its own number range (EventKey 0-99, Const.Event and
    /// KeyValue 100-199, EventID 200-299, Events 300-399, GameEvent 400-499, GlobalEvent 500-599,
    /// Constants.EventType 600-699). A listener takes no argument or the payload.
    /// </summary>
    public static class EventDispatcher
    {
        static readonly Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();

        static object Normalize(object key)
        {
            if (key is Enum) return Convert.ToInt32(key);
            return key;
        }

        static void Add(object key, Delegate listener)
        {
            if (listener == null) return;
            key = Normalize(key);
            List<Delegate> list;
            if (!listeners.TryGetValue(key, out list))
            {
                list = new List<Delegate>();
                listeners[key] = list;
            }
            if (!list.Contains(listener)) list.Add(listener);
        }

        static void Remove(object key, Delegate listener)
        {
            List<Delegate> list;
            if (listener != null && listeners.TryGetValue(Normalize(key), out list)) list.Remove(listener);
        }

        static void Invoke(object key, object data)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(Normalize(key), out list)) return;
            // A copy, so listeners may add or remove themselves while being called.
            foreach (var listener in list.ToArray())
            {
                if (listener is Action action) action();
                else ((Action<object>)listener)(data);
            }
        }

        public static void AddListener<T>(T key, Action listener) { Add(key, listener); }

        public static void AddListener<T>(T key, Action<object> listener) { Add(key, listener); }

        public static void RemoveListener<T>(T key, Action listener) { Remove(key, listener); }

        public static void RemoveListener<T>(T key, Action<object> listener) { Remove(key, listener); }

        public static void Dispatch<T>(T key) { Invoke(key, null); }

        public static void Dispatch<T>(T key, object data) { Invoke(key, data); }

        /// <summary>
        /// Counter form: sends a currency value as the payload. animate (whether the counter should
        /// count up to it) is not passed on: the counters re-read their value.
        /// </summary>
        public static void Dispatch(int key, int value, bool animate) { Invoke(key, value); }
    }
}
