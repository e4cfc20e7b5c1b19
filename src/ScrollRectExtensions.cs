/*
 * Extension methods that jump a ScrollRect to the top or bottom by setting normalizedPosition,
 * where y = 1 is the top and y = 0 the bottom; x is set to 0, the left edge.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    public static void ScrollToTop(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 1);
    }
    public static void ScrollToBottom(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 0);
    }
}
