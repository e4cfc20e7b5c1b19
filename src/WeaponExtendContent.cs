using UnityEngine;

/// <summary>
/// Tabs under the weapon bag: stats (tab 0) and skins (tab 1).
/// </summary>
public class WeaponExtendContent : InventoryExtendBase
{
    public WeaponStatsContent StatsContent;
    public WeaponSkinsContent SkinsContent;

    public override void AssignVariable()
    {
        contents = new RectTransform[] { (RectTransform)StatsContent.transform, (RectTransform)SkinsContent.transform };
    }
}
