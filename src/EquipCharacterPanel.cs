/*
 * Lists the owned, visible characters as EquipCharacterItem cards and keeps a shared selection
 * border on the chosen one. The list is rebuilt on Start and whenever a hero is unlocked or levels
 * up. The border moves whenever CHARACTER_SELECTED fires. The clicked card has already saved the
 * choice to PrefData, so the equip button only hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Sydelio.Common;
using Sydelio;

/// <summary>
/// Equip character panel.
/// </summary>
public class EquipCharacterPanel : MonoFrame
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

    List<EquipCharacterItem> listChar;

    /// <summary>
    /// A payload that isn't an EquipCharacterItem leaves the border's parent unchanged but still
    /// resets its local position and scale.
    /// </summary>
    void OnCharacterSelectedChange(object characterItem)
    {
        var item = characterItem as EquipCharacterItem;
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

        // Listeners are added in Start and removed in OnDestroy, so they stay active while the
        // panel is hidden.
        EventDispatcher.AddListener(Events.CHARACTER_SELECTED, OnCharacterSelectedChange);
        EventDispatcher.AddListener(EventKey.OnUnlockNewHero, LoadItems);
        EventDispatcher.AddListener(EventKey.OnHeroLevelUp, LoadItems);
        LoadItems();
    }

    void OnEnable()
    {
        showCharCard();
    }

    void showCharCard()
    {
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener(Events.CHARACTER_SELECTED, OnCharacterSelectedChange);
        EventDispatcher.RemoveListener(EventKey.OnUnlockNewHero, LoadItems);
        EventDispatcher.RemoveListener(EventKey.OnHeroLevelUp, LoadItems);
    }

    public void LoadItems()
    {
        // The border is lifted out to the container's parent before clearing, since it may sit
        // under one of the cards being removed.
        selectedBorder.SetParent(itemContainer.transform.parent);
        itemContainer.ClearChilds();
        listChar = new List<EquipCharacterItem>();

        var characters = DataManager.instance.OwnedCharacterData.Datas;
        int currentCharacter = PrefData.CurrentCharacter;

        for (int i = 0; i < characters.Count; i++)
        {
            var characterInfor = characters[i];
            // Only characters that are both shown and owned get a card.
            if (!characterInfor.IsShow || !characterInfor.IsOwn)
                continue;
            var item = itemPrefab.Spawn(itemContainer).GetComponent<EquipCharacterItem>();
            item.transform.localScale = Vector3.one;
            item.Init(characterInfor);
            // The card matching the saved current character receives the border.
            if (item.characterInfo.ID == currentCharacter)
                OnCharacterSelectedChange(item);
            listChar.Add(item);
        }

        showCharCard();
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
