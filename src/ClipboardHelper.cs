/*
 * Reads and writes the system clipboard through the non-public static GUIUtility.systemCopyBuffer
 * property. The property is found by reflection on first use and cached in
 * m_systemCopyBufferProperty for later calls.
 */
using UnityEngine;
using System.Reflection;

public class ClipboardHelper
{
    private static PropertyInfo m_systemCopyBufferProperty = null;
    public ClipboardHelper()
    {
    }

    private static PropertyInfo GetSystemCopyBufferProperty()
    {
        if (m_systemCopyBufferProperty == null)
        {
            System.Type T = typeof(GUIUtility);
            m_systemCopyBufferProperty = T.GetProperty(
                "systemCopyBuffer",
                BindingFlags.Static | BindingFlags.NonPublic);
            // If the lookup fails, the cache stays null, so every later clipBoard get or set
            // retries the lookup and throws again.
            if (m_systemCopyBufferProperty == null)
            {
                throw new System.Exception(
                    "Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
            }
        }
        return m_systemCopyBufferProperty;
    }

    public static string clipBoard
    {
        get
        {
            PropertyInfo P = GetSystemCopyBufferProperty();
            // The property is static, so null is passed as the instance for both get and set.
            return (string)P.GetValue(null, null);
        }
        set
        {
            PropertyInfo P = GetSystemCopyBufferProperty();
            P.SetValue(null, value, null);
        }
    }
}
