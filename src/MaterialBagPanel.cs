using Sydelio.Common;
using UnityEngine;

public class MaterialBagPanel : MonoFrame
{
    [SerializeField]
    public MaterialShowUpPanel showUpPanel;

    /// <summary>
    /// Opens the frame, then shows the material list inside it.
    /// </summary>
    public override void Show(object arrayData = null, bool animated = false)
    {
        base.Show(arrayData, animated);
        showUpPanel.Show();
    }

    public void ShowTab(InventoryPageType tab)
    {
        showUpPanel.ShowTab(tab);
    }
}
