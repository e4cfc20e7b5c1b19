using UnityEngine;

/// <summary>
/// The weapon bag: the left panel shows the selected weapon, and its arrows move the weapon list.
/// </summary>
public class WeaponBagPanel : BagPanelBase
{
    [SerializeField] public ScrollListWeapon ScrollListInventory;
    [SerializeField] public InventoryLeftPanelInfo InventoryLeftPanelInfo;

    void Awake()
    {
        // As the hero bag: next sends -1 and previous sends +1.
        InventoryLeftPanelInfo.OnNextInventory = () => { ScrollListInventory.OnChangeInventoryClicked(-1, 0.19f); };
        InventoryLeftPanelInfo.OnPreInventory = () => { ScrollListInventory.OnChangeInventoryClicked(1, 0.19f); };
    }
}
