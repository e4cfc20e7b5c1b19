using UnityEngine;

/// <summary>
/// The pet bag: the left panel shows the selected pet (its arrows pick another), and the craft
/// button crafts that pet, or upgrades it once it is owned.
/// </summary>
public class PetBagPanel : BagPanelBase
{
    [SerializeField] public InventoryLeftPanelInfo InventoryLeftPanelInfo;
    [SerializeField] private ButtonBase btnCraft;

    private int index;

    private PetInfor Selected
    {
        get { return DataManager.instance.UserPetData.ListData.Datas[index]; }
    }

    private void Awake()
    {
        InventoryLeftPanelInfo.OnNextInventory = () => Select(1);
        InventoryLeftPanelInfo.OnPreInventory = () => Select(-1);
        btnCraft.onClick.AddListener(OnCraftClicked);
    }

    public override void Show(object data = null, bool animated = false)
    {
        base.Show(data, animated);
        Select(0);
    }

    private void Select(int step)
    {
        var count = DataManager.instance.UserPetData.ListData.Datas.Count;
        index = (index + step + count) % count;
        InventoryLeftPanelInfo.UpdatePetInfo(Selected.Name, Selected.MaxSkinReach.ImageName);
        InventoryLeftPanelInfo.UpdateStars(Selected.currentLevel + 1);
    }

    private void OnCraftClicked()
    {
        if (DataManager.instance.OwnedPet.IsOwnedPet(Selected.ID))
            DataManager.instance.UpgradePet(Selected.ID, false);
        else
            DataManager.instance.CraftPet(Selected.ID);
        Select(0);
    }
}
