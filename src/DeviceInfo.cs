/*
 * Debug overlay kept as a single instance across scene loads. It draws a button that toggles a
 * yellow text panel listing device, graphics and screen details. Start computes a scale factor
 * from the screen width, and OnGUI uses it to size the button, the label position and the font.
 * While the panel is open, GetSystemInfo rebuilds the text on every OnGUI call.
 */
using UnityEngine;

public class DeviceInfo : MonoBehaviour
{
    [SerializeField] private bool _isShow;
    private string _systemInfo = string.Empty;
    private float _screenFactor = 1f;
    readonly GUIStyle style = new GUIStyle();

    public static DeviceInfo Instance
    { get; set; }

    private void Awake()
    {
        // The first instance becomes Instance and survives scene loads; any later copy destroys
        // its whole GameObject immediately.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    // Use this for initialization
    private void Start ()
    {
        // The factor adds 1 for every 1280 pixels of width to a base of 1. At 1280 wide it is 2,
        // giving a 400 by 100 button and a font size of 26.
        _screenFactor = Screen.width/1280f+1f;
        style.normal.textColor = Color.yellow;
        style.fontSize = (int)(13* _screenFactor);
    }

    private void OnGUI()
    {
        GUI.backgroundColor = Color.black;
        if (!_isShow)
        {
            // Both states draw their button at the same rectangle, so the toggle stays in place.
            if (GUI.Button(new Rect(5, 10, 200* _screenFactor, 50* _screenFactor), "Show DeviceInfo"))
            {
                _isShow = true;
            }
        }
        else
        {
            _systemInfo = GetSystemInfo();
            // The label starts at 60 times the factor, just below the button, which ends at 10
            // plus 50 times the factor.
            GUI.Label(new Rect(5, 60* _screenFactor, 0, 0), _systemInfo,style);
            if (GUI.Button(new Rect(5, 10, 200* _screenFactor, 50* _screenFactor), "Hide DeviceInfo"))
            {
                _isShow = false;
            }
        }
    }

    /// <summary>
    /// Builds one multi-line string with a bracketed label per line, reading SystemInfo,
    /// Application and Screen afresh on each call.
    /// </summary>
    public string GetSystemInfo()
    {
        var outString = "<color=red>SYSTEM INFO</color>";
        outString += "\n[system info]" + SystemInfo.deviceModel;
        outString += "\n[type]" + SystemInfo.deviceType;
        outString += "\n[os version]" + SystemInfo.operatingSystem;
        outString += "\n[system memory size]" + SystemInfo.systemMemorySize;
        outString +=
            $"\n[graphic device name]" +
            $"{SystemInfo.graphicsDeviceName} (version {SystemInfo.graphicsDeviceVersion})";
        outString += "\n[graphic memory size]" + SystemInfo.graphicsMemorySize;
        outString += "\n[graphic max texSize]" + SystemInfo.maxTextureSize;
        outString += "\n[graphic shader level]" + SystemInfo.graphicsShaderLevel;
        outString += "\n[support compute shader]" + SystemInfo.supportsComputeShaders;
        outString += "\n[processor count]" + SystemInfo.processorCount;
        outString += "\n[processor type]" + SystemInfo.processorType;
        outString += "\n[support 3d texture]" + SystemInfo.supports3DTextures;
        outString += "\n[support shadow]" + SystemInfo.supportsShadows;
        outString += "\n[platform] " + Application.platform;
        outString += $"\n[screen size] {Screen.width} x {Screen.height}";
        outString += "\n[screen pixel density dpi] " + Screen.dpi;
        return outString;
    }
}
