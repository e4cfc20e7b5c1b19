// Stand-in for the Camera Filter Pack plug-in's brightness/contrast/saturation camera filter.
// Nothing is rendered here: the component only holds its enabled flag.
using UnityEngine;

public class CameraFilterPack_Color_BrightContrastSaturation : MonoBehaviour
{
}
