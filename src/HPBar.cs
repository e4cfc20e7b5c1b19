/*
 * Base health bar that shows health as the width of two images, _currentImage and
 * _currentTempImage. Each image is tweened with DOTween over its own duration, so one can trail
 * the other. defautWidth is the full-health width. show, Hide and FillHP control visibility and
 * refilling, and subclasses override setCurrentHP to draw the bar differently.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HPBar : MonoBehaviour
{
    [SerializeField]
    protected Image _currentImage;

    [SerializeField]
    protected Image _currentTempImage;
    public float currentHPDuration;

    public float currentHPTempDuration;
    public float defautWidth;

    protected virtual void Awake()
    {
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void show()
    {
        gameObject.SetActive(true);

        var canvas = GetComponent<Canvas>();
        if (!canvas)
            return;
        // When the bar has its own Canvas, it draws in the "UI" sorting layer at order -1, below
        // canvases on that layer with order 0 or higher.
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "UI";
        canvas.sortingOrder = -1;
    }

    public virtual void setCurrentHP(float currentHP, float totalHP)
    {
        updateHPBar(currentHP, totalHP);
    }

    protected void updateHPBar(float currentHP, float totalHP)
    {
        float percentHP = currentHP / totalHP;

        percentHP = System.Convert.ToSingle(System.Math.Round(percentHP, 2));
        if (percentHP > 1)
            percentHP = 1f;

        // Both images tween toward the same width. Different values for currentHPDuration and
        // currentHPTempDuration make one image lag behind the other.
        _currentImage.rectTransform.DOSizeDelta(caculateNewSize(currentHP, totalHP), currentHPDuration);
        _currentTempImage.rectTransform.DOSizeDelta(caculateNewSize(currentHP, totalHP), currentHPTempDuration);
    }

    public void FillHP(float duration)
    {

        // Zero-duration tweens collapse both images to zero width before the bar is shown. Both
        // then grow back to defautWidth over the given duration, keeping _currentImage's height.
        _currentImage.rectTransform.DOSizeDelta(new Vector2(0, _currentImage.rectTransform.sizeDelta.y), 0);
        _currentTempImage.rectTransform.DOSizeDelta(new Vector2(0, _currentImage.rectTransform.sizeDelta.y), 0);
        show();
        _currentImage.rectTransform.DOSizeDelta(new Vector2(defautWidth, _currentImage.rectTransform.sizeDelta.y), duration);
        _currentTempImage.rectTransform.DOSizeDelta(new Vector2(defautWidth, _currentImage.rectTransform.sizeDelta.y), duration);
    }

    private Vector2 caculateNewSize(float currentHP, float totalHP)
    {
        // Width scales with the health ratio and never goes below 1. With defautWidth 200, 30 of
        // 100 HP gives 60, and 0 HP gives 1.
        float tmpWidth = defautWidth * currentHP / totalHP;

        if (tmpWidth < 1)
            tmpWidth = 1f;

        return new Vector2(tmpWidth, _currentImage.rectTransform.sizeDelta.y);
    }
}
