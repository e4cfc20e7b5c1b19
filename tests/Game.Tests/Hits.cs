using System.Reflection;
using UnityEngine;

// What the physics would report (the stand-in sends no contact messages): a Unity message sent to the object
// hit, and the hero's sword box, a trigger on the "Sword" layer.
static class Hits
{
    public static void Send(Component target, string message, object arg)
    {
        target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, new[] { arg });
    }

    public static Collider2D Sword()
    {
        var go = new GameObject("R_Hand_Sword_Box");
        go.layer = LayerMask.NameToLayer("Sword");
        var c = go.AddComponent<BoxCollider2D>();
        c.isTrigger = true;
        return c;
    }
}
