// Stand-in for UnityEngine.Debug: logs go to the console (errors to stderr); drawing calls do nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(null, message); }
        public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args)); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
        /// <summary>
        /// This stub draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(string type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == null) Console.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text);
        }
    }
}
