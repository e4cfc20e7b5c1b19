/*
 * Player health bar that shows the health number in hpText. Like BearCookingBar, it draws the bar
 * with a fill amount and a tweened X scale instead of HPBar's width tweens.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHPBar : HPBar
{
    public TextMeshProUGUI hpText;

    public PlayerHPBar()
    {

    }
    public override void setCurrentHP(float currentHP, float totalHP)
    {
        UpdateHPBar(currentHP, totalHP);
    }

    protected void UpdateHPBar(float currentHP, float totalHP)
    {
        // CeilToInt rounds up, so 0.2 HP displays as 1 and only values of 0 or less down to -1
        // show 0.
        hpText.text = Mathf.CeilToInt(currentHP).ToString();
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
