/*
 * Editor context-menu action moving every active SpriteRenderer on this object and its children
 * onto the "Rock" sorting layer.
 */
using UnityEngine;

public class ChangeSpriteRenderMask : MonoBehaviour
{
    [ContextMenu("Change")]
    public void MaskChange()
    {
        var renders = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].sortingLayerName = "Rock";
        }
    }
}
