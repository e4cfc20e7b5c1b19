// Stand-in for UnityEngine.GUI/GUIStyle (immediate-mode debug GUI: draws nothing, no button is ever
// pressed), the clipboard (GUIUtility/TextEditor, kept in memory for the run) and SystemInfo (fixed plain answers describing this machine as a generic handheld).
using System;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public bool richText { get; set; }
    }

    public static class GUI
    {
        public static Color backgroundColor { get; set; } = Color.white;

        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUIUtility
    {
        // Internal, as in the Unity version the game was written for (ClipboardHelper finds it by reflection).
        internal static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        public string text { get; set; } = "";

        public void SelectAll() { }
        public void Copy() { GUIUtility.systemCopyBuffer = text; }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in Device"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int maxTextureSize { get { return 8192; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return "Stand-in CPU"; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsShadows { get { return false; } }
    }
}
