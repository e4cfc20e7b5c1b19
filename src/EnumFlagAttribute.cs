/*
 * PropertyAttribute with no data of its own, used only as a marker on serialized fields.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public EnumFlagAttribute()
    {
    }
}
