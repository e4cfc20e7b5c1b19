/*
 * Extension helpers for GameObjects and components: detecting destroyed objects, copying one
 * component's members onto another of the same type by reflection, adding a pre-filled component,
 * comparing layers by name, and cutting a name at its first space.
 */
using UnityEngine;

using System;
using System.Reflection;

public static class GameObjectExtensions
{
    static public bool isDestroyed(this GameObject gameObject)
    {
        // Unity's overloaded == reports a destroyed object as null while the C# reference is still
        // non-null; both together mean destroyed, not merely unassigned.
        return gameObject == null && !ReferenceEquals(gameObject, null);
    }

    static public T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        Type type = comp.GetType();
        if (type != other.GetType()) return null; // type mis-match
        // DeclaredOnly limits copying to members declared on the exact type, leaving inherited
        // ones untouched.
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;
        PropertyInfo[] pinfos = type.GetProperties(flags);
        foreach (var pinfo in pinfos)
        {
            // Properties that throw on set are skipped silently; the fields below are copied
            // without such a guard.
            if (pinfo.CanWrite)
            {
                try
                {
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch
                {
                }
            }
        }
        FieldInfo[] finfos = type.GetFields(flags);
        foreach (var finfo in finfos)
        {
            finfo.SetValue(comp, finfo.GetValue(other));
        }
        return comp as T;
    }

    static public T AddComponent<T>(this GameObject go, T toAdd) where T : Component
    {
        // The new component starts with defaults and is then overwritten from toAdd.
        return go.AddComponent<T>().GetCopyOf<T>(toAdd);
    }

    static public bool CompareLayer(this GameObject gameObject, string layerName)
    {
        return gameObject.layer == LayerMask.NameToLayer(layerName);
    }

    static public void TrimName(this GameObject gameObject)
    {
        // "Enemy (Clone)" becomes "Enemy".
        var parts = gameObject.name.Split(' ');
        gameObject.name = parts[0];
    }
}
