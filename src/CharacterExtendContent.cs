using UnityEngine;

/// <summary>
/// Tabs under the hero bag: stats (tab 0) and skins (tab 1).
/// </summary>
public class CharacterExtendContent : InventoryExtendBase
{
    public CharacterStatsContent StatsContent;
    public CharacterSkinsContent SkinsContent;

    public override void AssignVariable()
    {
        contents = new RectTransform[] { (RectTransform)StatsContent.transform, (RectTransform)SkinsContent.transform };
    }
}
