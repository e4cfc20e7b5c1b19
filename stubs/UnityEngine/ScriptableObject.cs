// Stand-in for UnityEngine.ScriptableObject: a plain data object; CreateInstance sends Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Make(type);
            Enable(so);
            return so;
        }

        internal static ScriptableObject Make(Type type)
        {
            // An abstract type throws here in this stub, unlike Unity's CreateInstance, which logs
            // a warning and returns null.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }

        internal static void Enable(ScriptableObject so)
        {
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
        }
    }
}
