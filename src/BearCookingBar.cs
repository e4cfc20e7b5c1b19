/*
 * Health bar variant that draws the bar through the fill amount of _currentImage and a tweened X
 * scale of _currentTempImage, instead of the base class's width tweens. Its empty Start and Update
 * hide the base methods with new.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BearCookingBar : HPBar
{
    public BearCookingBar()
    {

    }
    // Start is called before the first frame update
    new void Start()
    {
    }

    // Update is called once per frame
    new void Update()
    {
    }
    public override void setCurrentHP(float currentHP, float totalHP)
    {
        UpdateHPBar(currentHP, totalHP);
    }

    protected void UpdateHPBar(float currentHP, float totalHP)
    {
        // The ratio is rounded to two decimals and capped at 1. Values in (0, 0.1] are raised to
        // 0.1 so a small remainder stays visible: 3 of 50 gives 0.06, shown as 0.1, while 0 stays
        // 0.
        float percentHP = currentHP / totalHP;
        percentHP = System.Convert.ToSingle(System.Math.Round(percentHP, 2));
        if (percentHP > 1)
            percentHP = 1f;
        else if (percentHP <= 0.1f && percentHP > 0f)
            percentHP = 0.1f;
        _currentImage.fillAmount = percentHP;
        _currentTempImage.rectTransform.DOScaleX(percentHP, currentHPTempDuration);
    }
}
