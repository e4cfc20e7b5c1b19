using UnityEngine;

/// <summary>
/// Stats tab of the weapon bag: the support passive slots follow the weapon's level, and the
/// upgrade button raises the shown weapon a level.
/// </summary>
public class WeaponStatsContent : InventoryStatsContent<WeaponInfor>
{
    [SerializeField] private WeaponBagPanel weaponBagPanel;
    [SerializeField] private WeaponCraftContent weaponCraftContent;
    private WeaponInfor data;

    public void OnChangeInventoryData(WeaponInfor weaponInfor)
    {
        data = weaponInfor;
        ShowPassiveSlot(weaponInfor.currentLevel);
    }

    protected override void AssignVariable()
    {
        btnUpgrade.onClick.AddListener(OnUpgrade);
    }

    protected override void OnUpgrade()
    {
        if (data == null || !DataManager.instance.UpgradeWeapon(data)) return;
        // The new level's stars, next-level stats and passive slots.
        weaponBagPanel.InventoryLeftPanelInfo.UpdateStars(data.currentLevel + 1);
        weaponCraftContent.OnUpdateWeaponInfo(data);
        OnChangeInventoryData(data);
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
