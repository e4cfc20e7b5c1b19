using UnityEngine;

/// <summary>
/// A weapon card of the weapon bag strip: icon, lock while not crafted, and the clock with the
/// time left while it crafts.
/// </summary>
public class InventoryWeaponItem : InventoryItem<WeaponInfor>
{
    public WeaponInfor Data { get; private set; }

    public void SetData(WeaponInfor data)
    {
        Data = data;
        mainIcon.sprite = Global.Instance.SpriteCache.GetSwordSprite(data.n_Id, data.CurrentSkinId);
        ReloadState();
    }

    void Update()
    {
        // A craft starts and ends while the bag is open.
        ReloadState();
    }

    void ReloadState()
    {
        lockLock.gameObject.SetActive(Data.currentLevel == -1);
        bool crafting = PrefData.HasWeaponCrafting(Data.n_Id);
        clockIcon.gameObject.SetActive(crafting);
        timeCountDown.gameObject.SetActive(crafting);
        if (crafting)
        {
            timeCountDown.text = Utilities.ConvertToTimeFormat2(Mathf.Max(0, Data.CraftDuration - Data.GetTimeFromCraftingToNow()));
        }
    }
}
