// Stand-in for UnityEngine.Serialization.FormerlySerializedAs: a plain marker (old field names are not read).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
