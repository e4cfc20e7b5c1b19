/*
 * Tests a layer's bit in a mask; OR-ing the bit in leaves the mask unchanged only if it was
 * already set.
 */
using UnityEngine;

public static class LayerMaskExtensions
{
    public static bool Contains(this LayerMask mask, int layer)
    {
        return mask == (mask | (1 << layer));
    }
}
