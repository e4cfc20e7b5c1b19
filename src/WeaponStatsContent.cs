using UnityEngine;

/// <summary>
/// Stats tab of the weapon bag: the support passive slots follow the weapon's level.
/// </summary>
public class WeaponStatsContent : InventoryStatsContent<WeaponInfor>
{
    public void OnChangeInventoryData(WeaponInfor weaponInfor)
    {
        ShowPassiveSlot(weaponInfor.currentLevel);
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
