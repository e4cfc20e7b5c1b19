/*
 * Resizes a UI Image from its native sprite size to fit its parent's rectangle while keeping its
 * aspect ratio, then either scales it or shrinks it by padding. OnFitSize runs on every enable and
 * matches the width first. OnFitSizeDiagonal must be called explicitly; it sets the image diagonal
 * from the parent's size and re-centres the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class FitSizeTool : MonoBehaviour
{
    public int paddingHor;
    public int paddingVer;
    public bool isReverse = false;

    [Range(0,1)]
    public float ratioScale = 1;

    void OnEnable()
    {
        OnFitSize();
    }

    public void OnFitSize()
    {
        RectTransform rect = GetComponent<RectTransform>();
        if (!rect) return;
        RectTransform rectParent = rect.parent.GetComponent<RectTransform>();
        if (!rectParent) return;

        Vector2 anchorMin = rect.anchorMin;
        Vector2 anchorMax = rect.anchorMax;

        Image img = rect.GetComponent<Image>();
        if (img == null)
            return;
        img.SetNativeSize();

        Vector2 sizeParent = rectParent.sizeDelta;
        // Stretched anchors give a zero or negative sizeDelta, so the parent's actual rect size is
        // used instead.
        if (sizeParent.x <= 0 || sizeParent.y <= 0)
            sizeParent = rectParent.rect.size;
        Vector2 size = rect.sizeDelta;

        // Width is matched first. For example, a 200x100 image in a 400x300 parent gives a ratio
        // of 0.5 and becomes 400x200.
        float ratio = size.x / sizeParent.x;
        rect.sizeDelta = new Vector2(sizeParent.x, size.y / ratio);

        size = rect.sizeDelta;
        float ratio2 = size.y / sizeParent.y;
        // If the width-matched height overflows the parent, both sides shrink by that factor so
        // the image fits vertically.
        if (ratio2 > 1)
        {
            rect.sizeDelta = new Vector2(size.x / ratio2, sizeParent.y);
        }

        // Padding applies only when ratioScale is zero; any non-zero scale replaces it.
        if (ratioScale != 0)
        {
            rect.sizeDelta = rect.sizeDelta * ratioScale;
        }
        else
        {
            rect.sizeDelta = rect.sizeDelta + new Vector2(-paddingHor, -paddingVer);
        }
    }

    public void OnFitSizeDiagonal()
    {
        RectTransform rect = GetComponent<RectTransform>();
        if (!rect) return;
        RectTransform rectParent = rect.parent.GetComponent<RectTransform>();
        if (!rectParent) return;

        Image img = rect.GetComponent<Image>();
        if (img == null)
            return;
        img.SetNativeSize();

        Vector2 sizeParent = rectParent.sizeDelta;
        if (sizeParent.x <= 0 || sizeParent.y <= 0)
            sizeParent = rectParent.rect.size;
        Vector2 size = rect.sizeDelta;

        float lenDiagonal = Mathf.Sqrt(size.x * size.x + size.y * size.y);
        // Scales the image so that its diagonal equals the parent's width.
        float ratio = sizeParent.x / lenDiagonal;
        rect.sizeDelta = new Vector2(ratio * size.x, ratio * size.y);

        size = rect.sizeDelta;
        lenDiagonal = Mathf.Sqrt(size.x * size.x + size.y * size.y);
        float ratio2 = sizeParent.y / lenDiagonal;
        if (ratio2 > 1)
        {
            rect.sizeDelta = new Vector2(ratio2 * size.x, ratio2 * size.y);
        }

        if (ratioScale != 0)
        {
            rect.sizeDelta = rect.sizeDelta * ratioScale;
        }
        else
        {
            rect.sizeDelta = rect.sizeDelta + new Vector2(-paddingHor, -paddingVer);
        }

        rect.anchoredPosition = Vector2.zero;
    }
}
