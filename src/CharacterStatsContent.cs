using UnityEngine;

/// <summary>
/// Stats tab of the hero bag: the support passive slots follow the hero's level, and the upgrade
/// button raises the shown hero a level, paid in the currency its next level is priced in.
/// </summary>
public class CharacterStatsContent : InventoryStatsContent<CharacterInfor>
{
    private CharacterInfor data;

    public void OnChangeInventoryData(CharacterInfor charInfor)
    {
        data = charInfor;
        ShowPassiveSlot(charInfor.currentLevel);
    }

    protected override void AssignVariable()
    {
        btnUpgrade.onClick.AddListener(OnUpgrade);
    }

    protected override void OnUpgrade()
    {
        if (data == null || data.NextLevelInfor == null || data.NextLevelInfor.Price.Length == 0) return;
        DataManager.instance.UpgradeCharacter(data, data.NextLevelInfor.Price[0].Currency);
    }

    protected override void SpawnBtnSupportPassive(int count)
    {
        base.SpawnBtnSupportPassive(count);
        for (int i = 0; i < count; i++)
        {
            listBtnPassive.Add(Instantiate(btnSupportPassive, btnPassiveContainer));
        }
    }
}
