/*
 * Assigns a sprite to a UI Image and, by default, resizes the Image to the sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageExtensions
{
    public static void SetImage(this Image image, Sprite sprite, bool nativeSize = true)
    {
        image.sprite = sprite;
        if (nativeSize) image.SetNativeSize();
    }
}
