/*
 * Reward row for gems or coins: Init picks the icon and the amount color by isGem, writes the
 * amount, and resizes the icon to its sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GemcoinRewardItem : MonoBehaviour {

    [SerializeField]
    private Image _imgIcon;
    [SerializeField]
    private TextMeshProUGUI _txtAmount;
    [SerializeField]
    private Sprite _gem;
    [SerializeField]
    private Sprite _coin;
    [SerializeField]
    private Color32 _gemColor;
    [SerializeField]
    private Color32 _coinColor;

   

    public void Init(bool isGem, int amount) {
        _txtAmount.color = (isGem) ? this._gemColor : this._coinColor;
        _txtAmount.text = amount.ToString();
        _imgIcon.sprite = isGem ? _gem : _coin;
        _imgIcon.SetNativeSize();
    }
}
