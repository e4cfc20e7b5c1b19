/*
 * Fills one material slot with its data, type text, owned/needed text and icon, refitting the icon
 * when a FitSizeTool sits on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryMaterialItem : MonoBehaviour
{
    [SerializeField] private TMPro.TextMeshProUGUI kind = null;
    [SerializeField] private TMPro.TextMeshProUGUI progress = null;
    [SerializeField] private Image icon = null;
    public MaterialInfor Data;

    public void UpdateInfo(MaterialInfor data, string kind, string progress, Sprite icon, bool allowShowDetail = true)
    {
        Data = data;
        this.kind.text = kind;
        this.progress.text = progress;
        this.icon.sprite = icon;
        var fitSizeTool = this.icon.GetComponent<FitSizeTool>();
        if (fitSizeTool)
        {
            fitSizeTool.OnFitSize();
        }
        // With allowShowDetail false, only the icon remains visible.
        this.kind.gameObject.SetActive(allowShowDetail);
        this.progress.gameObject.SetActive(allowShowDetail);
    }
}
