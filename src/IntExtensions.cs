/*
 * Abbreviates thousands using integer division: 1999 shows "1k", while 999 stays "999".
 */
using UnityEngine;

public static class IntExtensions
{
    public static string ToKFormat(this int value)
    {
        if (value < 1000) return value.ToString();
        
        return value / 1000 + "k";
    }
}
