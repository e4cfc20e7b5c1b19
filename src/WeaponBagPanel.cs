using UnityEngine;

/// <summary>
/// The weapon bag: the left panel shows the selected weapon.
/// </summary>
public class WeaponBagPanel : BagPanelBase
{
    [SerializeField] public InventoryLeftPanelInfo InventoryLeftPanelInfo;
}
