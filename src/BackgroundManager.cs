using UnityEngine;

/// <summary>
/// The in-level backdrop: one background per zone, only the current zone's shown.
/// </summary>
public class BackgroundManager : MonoBehaviour
{
    [SerializeField]
    GameObject[] zoneBackgrounds;

    public void UpdateIngameBackground()
    {
        if (zoneBackgrounds == null) return;
        int current = Mathf.Clamp(PrefData.CurrentZone, 1, zoneBackgrounds.Length) - 1;
        for (int i = 0; i < zoneBackgrounds.Length; i++)
        {
            if (zoneBackgrounds[i]) zoneBackgrounds[i].SetActive(i == current);
        }
    }
}
