using UnityEngine;

/// <summary>
/// Stats tab of the hero bag: the support passive slots follow the hero's level.
/// </summary>
public class CharacterStatsContent : InventoryStatsContent<CharacterInfor>
{
    public void OnChangeInventoryData(CharacterInfor charInfor)
    {
        ShowPassiveSlot(charInfor.currentLevel);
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
