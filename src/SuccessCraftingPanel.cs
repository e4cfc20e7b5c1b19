using Sydelio.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup after a craft: the new item's icon and name. The show data is a Params.
/// </summary>
public class SuccessCraftingPanel : MonoFrame
{
    public class Params
    {
        public Sprite Icon;
        public string Name;
        public bool IsSpell;

        public Params(Sprite icon, string name, bool isSpell)
        {
            Icon = icon;
            Name = name;
            IsSpell = isSpell;
        }
    }

    [SerializeField] private Image imgIcon;
    [SerializeField] private TMP_Text txtName;

    public override void Show(object data = null, bool animated = false)
    {
        base.Show(data, animated);
        var param = data as Params;
        if (param == null) return;
        imgIcon.sprite = param.Icon;
        imgIcon.SetNativeSize();
        txtName.text = param.Name;
    }
}
