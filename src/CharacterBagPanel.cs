/*
 * Hooks the info panel's next and previous inventory callbacks to step the character scroll list,
 * once Unity awakens the component.
 */
using UnityEngine;

public class CharacterBagPanel : BagPanelBase
{
    #region Scroll list
    [SerializeField] public ScrollListCharacter ScrollListInventory;
    #endregion

    [SerializeField] public InventoryLeftPanelInfo InventoryCharacterInfo;
    [SerializeField] public CharacterExtendContent CharacterExtendContent;

    void AssignVariable()
    {
        // Next steps the list by -1 and previous by +1, both passing the same 0.19f value.
        InventoryCharacterInfo.OnNextInventory = () => { ScrollListInventory.OnChangeInventoryClicked(-1, 0.19f); };
        InventoryCharacterInfo.OnPreInventory = () => { ScrollListInventory.OnChangeInventoryClicked(1, 0.19f); };
    }

    void AssignEventButton()
    {

    }

    /// <summary>
    /// Awake runs before Start.
    /// </summary>
    void Awake()
    {
        AssignVariable();
    }
}
