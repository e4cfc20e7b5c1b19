using Sydelio.Common;
using UnityEngine;

/// <summary>
/// Base of the hero, weapon and pet bags; InventoryPageType says which one this is.
/// </summary>
public class BagPanelBase : MonoFrame
{
    [SerializeField] private InventoryPageType inventoryPageType;

    public InventoryPageType InventoryPageType
    {
        get { return inventoryPageType; }
    }
}
