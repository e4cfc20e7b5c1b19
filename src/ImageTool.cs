/*
 * Turns a sprite's pixel pivot into a 0–1 fraction of its rect, so (32,16) in a 64x32 rect gives
 * (0.5,0.5).
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageTool {
    public static Vector2 GetPivot(this Sprite sprite) {
        return new Vector2(sprite.pivot.x / sprite.rect.width, sprite.pivot.y / sprite.rect.height);
    }
}
