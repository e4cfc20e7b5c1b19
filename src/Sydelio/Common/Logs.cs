/*
 * Sends error messages to the Unity console through Debug.LogError, unchanged.
 */
using UnityEngine;

namespace Sydelio.Common
{
    public static class Logs
    {
        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
