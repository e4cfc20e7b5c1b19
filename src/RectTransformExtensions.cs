/*
 * Helpers that resize a RectTransform proportionally, zero its rotation, and set stretch anchors,
 * pivot and offsets.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    //size 50 => 50%
    public static void SetSizeByPercent(this RectTransform rectTransform, float percent)
    {
        float baseX = rectTransform.sizeDelta.x;
        float baseY = rectTransform.sizeDelta.y;
        // Width keeps the original aspect ratio: a 200x100 rect at 50 gives height 50 and width
        // 100; a zero base height makes the width NaN.
        float height = baseY * percent / 100;
        float width = baseX * height / baseY;
        rectTransform.sizeDelta = new Vector2(width, height);
    }

    public static void ResetRotation(this RectTransform rectTransform)
    {
        rectTransform.rotation = Quaternion.Euler(Vector3.zero);
    }

    public static void SetFullStretchAnchorPreset(this RectTransform rectTransform)
    {
        // Anchors span the whole parent, so the rect stretches with it.
        rectTransform.anchorMin = new Vector2(0, 0);
        rectTransform.anchorMax = new Vector2(1, 1);
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
    }

    public static void SetFullStretchOffset(this RectTransform rectTransform)
    {
        rectTransform.offsetMin = new Vector2(0, 0);
        // Puts the lower-left corner on its anchor and the upper-right corner one unit up and
        // right of its anchor.
        rectTransform.offsetMax = new Vector2(1, 1);
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
    }
}
