using UnityEngine;

public static class ComponentExtensions
{
    /// <summary>
    /// The component's transform as a RectTransform (null when it is not a UI object).
    /// </summary>
    public static RectTransform rectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
