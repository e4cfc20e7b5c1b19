/*
 * Lists every opened sword as an EquipWeaponItem card and marks the one sitting in the slot being
 * edited. Show receives that slot as a bool, stores it and calls UpdateData. UpdateData builds the
 * cards on first use, swaps the slot badge and has each card redraw for the slot. The
 * selectedBorder transform moves onto the chosen card whenever the sword-selection-change event
 * fires. Crafting or upgrading a sword rebuilds the whole list. These listeners are added in Start
 * and removed in OnDestroy, so they also run while the panel is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sydelio.Common;

/// <summary>
/// Equip panel to change sword1/2
/// </summary>
public class EquipWeaponPanel : MonoFrame
{
    // ---------------------------
    // VARIABLES
    // ---------------------------
    #region Variables

    [SerializeField] private ButtonBase btnQuestion;
    [SerializeField] private ButtonBase btnEquip;

    [SerializeField][Header("Image Slot")] private Image imgSlotNumber;
    [SerializeField] private Sprite slot1Sprite;
    [SerializeField] private Sprite slot2Sprite;

    [SerializeField][Header("Other")] private Transform itemContainer;
    [SerializeField] private Transform selectedBorder;
    [SerializeField] private GameObject itemPrefab;
    private List<EquipWeaponItem> weaponItems;

    private bool isSlot1;

    #endregion

    // ---------------------------
    // AWAKE/ START
    // ---------------------------
    #region Awake/Start

    private void OnWeaponSelected(object weaponItem)
    {
        var item = weaponItem as EquipWeaponItem;
        if (item != null)
        {
            //Select New Character
            selectedBorder.SetParent(item.transform);
            selectedBorder.gameObject.SetActive(true);
            // First sibling, so the border draws behind the card's own graphics.
            selectedBorder.SetAsFirstSibling();
        }

        // Reset after any reparenting so the border sits at its parent's origin at unit scale,
        // whatever transform it had before.
        selectedBorder.localPosition = Vector3.zero;
        selectedBorder.localScale = Vector3.one;
    }

    private void RegisterButtonListener()
    {
        btnEquip.onClick.AddListener(OnClickEquipButton);
        btnQuestion.onClick.AddListener(OnClickQuestionButton);
    }

    private void OnClickQuestionButton()
    {
    }

    private void OnClickEquipButton()
    {
        Hide();
    }

    protected override void Start()
    {
        base.Start();
        RegisterButtonListener();
        EventDispatcher.AddListener(GameEvent.OnSwordSelectChange, OnWeaponSelected);
        EventDispatcher.AddListener(EventKey.OnCraftNewSword, LoadItems);
        EventDispatcher.AddListener(EventKey.OnUpgradeWeapon, LoadItems);
    }

    private void OnEnable()
    {
        showCharCard();
    }

    private void showCharCard()
    {
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(GameEvent.OnSwordSelectChange, OnWeaponSelected);
        EventDispatcher.RemoveListener(EventKey.OnCraftNewSword, LoadItems);
        EventDispatcher.RemoveListener(EventKey.OnUpgradeWeapon, LoadItems);
    }

    #endregion

    public void LoadItems()
    {
        // The border is moved out of the container first so that clearing the container's children
        // does not take it with them.
        selectedBorder.SetParent(itemContainer.transform.parent);

        itemContainer.ClearChilds();
        // weaponItems becomes non-null here, before UpdateData runs below, so UpdateData's lazy
        // LoadItems call cannot loop back.
        if (weaponItems == null) weaponItems = new List<EquipWeaponItem>();
        weaponItems.Clear();
        var items = DataManager.instance.UserWeaponData.Datas;

        for (int i = 0; i < items.Count; i++)
        {
            var itemInfo = items[i];

            // Filter swords not opened
            if (!itemInfo.Opened || itemInfo.currentLevel < 0) continue;

            var itemBtn = itemPrefab.Spawn(itemContainer).GetComponent<EquipWeaponItem>();
            itemBtn.transform.localScale = Vector3.one;
            itemBtn.Init(itemInfo);

            weaponItems.Add(itemBtn);

        }

        UpdateData(isSlot1);
        showCharCard();
    }

    public override void Show(object arrayData, bool animate)
    {
        base.Show(null, false);
        // The payload must be a boxed bool, true for slot 1; any other value makes the cast throw.
        // The field is set before UpdateData so that a first LoadItems uses the same slot.
        isSlot1 = (bool)arrayData;
        UpdateData((bool)arrayData);
    }

    public void UpdateData(bool isSlot1)
    {
        // Don't init if already init
        if (weaponItems == null) LoadItems();

        // Show slot name
        imgSlotNumber.sprite = isSlot1 ? slot1Sprite : slot2Sprite;
        imgSlotNumber.SetNativeSize();

        UpdateItemSelectedState(isSlot1);
    }

    public void UpdateItemSelectedState(bool isSlot1)
    {
        // Each card is rotated and recolored against the sword in this slot. The card holding that
        // sword gets the border directly, without waiting for an event.
        var currentSword = isSlot1 ? DataManager.instance.CurrentSword1 : DataManager.instance.CurrentSword2;

        for (int i = 0; i < weaponItems.Count; i++)
        {
            var item = weaponItems[i];
            item.ShowSwordImage(isSlot1);
            item.UpdateSelectedState(currentSword);
            if (currentSword.n_Id == item.swordInfo.n_Id)
            {
                OnWeaponSelected(item);
            }
        }
    }
}
