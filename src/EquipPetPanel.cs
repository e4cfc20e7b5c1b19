/*
 * Lists every entry in the owned pet data as EquipPetItem cards, each initialised from the full
 * pet info looked up by ID. A shared selection border stays on the pet whose ID matches
 * PrefData.CurrentPetID. The list is rebuilt on Start, on every Show and whenever OnCraftPet
 * fires, and PET_SELECTED moves the border. The equip button only hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Sydelio.Common;
using Sydelio;

public class EquipPetPanel : MonoFrame
{
    /// <summary>
    /// The question button.
    /// </summary>
    [SerializeField]
    ButtonBase btnQuestion;

    /// <summary>
    /// The equip button.
    /// </summary>
    [SerializeField]
    ButtonBase btnEquip;

    /// <summary>
    /// The item container.
    /// </summary>
    [SerializeField, Header("List Item")]
    Transform itemContainer;
    /// <summary>
    /// The selected border.
    /// </summary>
    [SerializeField]
    Transform selectedBorder;
    /// <summary>
    /// The item prefab.
    /// </summary>
    [SerializeField]
    GameObject itemPrefab;

    List<EquipPetItem> listChar;

   /// <summary>
   /// Payloads that aren't an EquipPetItem skip reparenting, but the border's position and scale
   /// are still reset.
   /// </summary>
   void OnPetSelectedChange(object petItem)
    {
        var item = petItem as EquipPetItem;
        if (item != null)
        {
            selectedBorder.SetParent(item.transform);
            selectedBorder.gameObject.SetActive(true);
            selectedBorder.SetAsFirstSibling();
        }

        selectedBorder.localPosition = Vector3.zero;
        selectedBorder.localScale = Vector3.one;
    }

    protected override void Start()
    {
        base.Start();
        RegisterButtonListener();

        EventDispatcher.AddListener(Events.PET_SELECTED, OnPetSelectedChange);
        EventDispatcher.AddListener(EventKey.OnCraftPet, LoadItems);

        LoadItems();
    }

    public override void Show(object arrayData = null, bool animated = false)
    {
        base.Show(arrayData, animated);
        // Rebuilding on each Show picks up pet data that changed while the panel was closed.
        LoadItems();
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener(Events.PET_SELECTED, OnPetSelectedChange);
        EventDispatcher.RemoveListener(EventKey.OnCraftPet, LoadItems);
    }

    public void LoadItems()
    {
        // The border is moved out of the container first, because it may be a child of a card
        // about to be cleared.
        selectedBorder.SetParent(itemContainer.transform.parent);
        itemContainer.ClearChilds();
        listChar = new List<EquipPetItem>();

        var petInfors = DataManager.instance.OwnedPet.SimpleData;

        int currentPet = PrefData.CurrentPetID;

        for (int i = 0; i < petInfors.Count; i++)
        {
            var petInfor = petInfors[i];
            // Unlike the character list, no filter is applied: each owned pet entry gets a card.
            var item = itemPrefab.Spawn(itemContainer).GetComponent<EquipPetItem>();
            item.transform.localScale = Vector3.one;
            item.Init(DataManager.instance.GetPetInfor(petInfor.ID));
            if (item.petInfo.ID == currentPet)
                OnPetSelectedChange(item);
            listChar.Add(item);
        }
    }

    void RegisterButtonListener()
    {
        btnEquip.onClick.AddListener(OnClickEquipButton);
        btnQuestion.onClick.AddListener(OnClickQuestionButton);
    }

    void OnClickQuestionButton()
    {
    }

    void OnClickEquipButton()
    {
        Hide(true);
    }
}
