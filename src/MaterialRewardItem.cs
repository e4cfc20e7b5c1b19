/*
 * Material reward row. Either Init stores the id and amount, then shows the cached drop icon at
 * native size with the amount.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MaterialRewardItem : MonoBehaviour {

    [SerializeField]
    private Image _imgMaterial;
    [SerializeField]
    private TextMeshProUGUI _txtAmount;

    private string _matId;
    private int _count;

    public void Init(string matId, int amount) {
        _matId = matId;
        _count = amount;

        _imgMaterial.sprite = Global.Instance.SpriteCache.GetDropItemIcon(matId);
        _imgMaterial.SetNativeSize();
        _txtAmount.text = amount.ToString();
    }

    public void Init(MaterialSimpleInfo info) {
        _matId = info.Id;
        _count = info.Amount;
        _imgMaterial.sprite = Global.Instance.SpriteCache.GetDropItemIcon(info.Id);
        _imgMaterial.SetNativeSize();
        _txtAmount.text = info.Amount.ToString();
    }

    public void UpdateWithX2() {
        // Shows double the stored count without changing it, so calling it twice still shows 14
        // for a count of 7.
        _txtAmount.text = (_count*2).ToString();
    }
}
