using UnityEngine;

/// <summary>
/// The pet bag: the left panel shows the selected pet.
/// </summary>
public class PetBagPanel : BagPanelBase
{
    [SerializeField] public InventoryLeftPanelInfo InventoryLeftPanelInfo;
}
