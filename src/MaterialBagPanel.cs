using Sydelio.Common;
using UnityEngine;

public class MaterialBagPanel : MonoFrame
{
    [SerializeField]
    public MaterialShowUpPanel showUpPanel;

    /// <summary>
    /// Opens the frame, then shows the material list inside it on the tab handed over.
    /// </summary>
    public override void Show(object arrayData = null, bool animated = false)
    {
        base.Show(arrayData, animated);
        showUpPanel.Show();
        if (arrayData is InventoryPageType) ShowTab((InventoryPageType)arrayData);
    }

    public void ShowTab(InventoryPageType tab)
    {
        showUpPanel.ShowTab(tab);
    }
}
