using TMPro;
using UnityEngine;

/// <summary>
/// A support passive slot of the stats tab: a chain over it while locked, and a label.
/// </summary>
public class InventoryPassiveItem : MonoBehaviour
{
    public ButtonBase btnChain;
    public bool allowHideChain = true;

    [SerializeField] private TMP_Text txtContent;

    public void SetContent(bool locked, string text)
    {
        txtContent.text = text;
        txtContent.color = locked ? Color.gray : Color.white;
    }
}
