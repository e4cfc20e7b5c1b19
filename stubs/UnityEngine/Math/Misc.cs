// Stand-in for UnityEngine.GUI/GUIStyle (immediate-mode debug GUI: draws nothing, no button is ever
// pressed), the clipboard (GUIUtility/TextEditor, kept in memory for the run) and SystemInfo (this machine's
// own answers, with no graphics device).
using System;
using System.IO;
using System.Runtime.InteropServices;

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
    }

    public static class GUI
    {
        public static Color backgroundColor { get; set; } = Color.white;

        public static bool Button(Rect position, string text) { return false; }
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
        public bool Paste() { text = GUIUtility.systemCopyBuffer; return true; }
    }

    public enum DeviceType { Desktop = 3 }

    // What this machine reports; there is no graphics device, so the graphics answers are those of
    // Unity's null device (no memory, no textures, no shaders, no support).
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get
            {
                const string dmi = "/sys/class/dmi/id/product_name";
                return File.Exists(dmi) ? File.ReadAllText(dmi).Trim() : "n/a";
            }
        }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int maxTextureSize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsShadows { get { return false; } }
    }
}
