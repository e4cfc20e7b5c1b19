/*
 * Sword reward row: Init shows the cached sprite for the weapon's ID, falling back to
 * GetSwordSprite(0, 1) when the lookup returns null.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SwordRewardItem : MonoBehaviour {

    [SerializeField]
    private Image _imgSword;
    [SerializeField]
    private Image _imgState;
    [SerializeField]
    private Sprite _unlocked;
    [SerializeField]
    private Sprite crafted;



    public void Init(WeaponSimpleInfo info) {
        var sprite = Global.Instance.SpriteCache.GetSwordSprite(info.ID, 1);
        _imgSword.sprite = sprite != null ? sprite : Global.Instance.SpriteCache.GetSwordSprite(0, 1);
    }
}
