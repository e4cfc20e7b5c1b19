using UnityEngine;

/// <summary>
/// Stats tab of the hero bag: the support passive slots follow the hero's level, and the upgrade
/// button unlocks the shown hero or raises it a level, paid in the currency its next level is
/// priced in.
/// </summary>
public class CharacterStatsContent : InventoryStatsContent<CharacterInfor>
{
    [SerializeField] private CharacterBagPanel characterBagPanel;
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
        var currency = data.NextLevelInfor.Price[0].Currency;
        // A locked hero is unlocked, which also owns its default skin.
        bool done = data.currentLevel == -1 ? DataManager.instance.UnLockCharacter(data, currency) : DataManager.instance.UpgradeCharacter(data, currency);
        if (!done) return;
        characterBagPanel.InventoryCharacterInfo.UpdateStars(data.currentLevel + 1);
        characterBagPanel.ScrollListInventory.ReloadLockStateItem();
        characterBagPanel.CharacterExtendContent.SkinsContent.OnChangeInventoryData(data);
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
