/*
 * A horizontal scrolling list of characters built on ScrollListInventory. It spawns one button per
 * entry in the character data, and after each focus step it picks the button sitting at the list
 * centre. It marks that button as selected and sends its data to the bag panel's info area; on the
 * Hero page it also sends the data to the stats and skins tabs. Clicking a button scrolls that
 * button toward the centre and then recycles and refocuses. Each item's unlock state is reloaded
 * after every focus and whenever gem or coin totals change. Items whose IDs are in the
 * equipped-passive list are locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using Sydelio.Common;

public class ScrollListCharacter : ScrollListInventory<CharacterSkin>
{
    [SerializeField] protected CharacterBagPanel characterBagPanel;

    protected InventoryCharacterItem preCenterItem;

    protected override void Start()
    {
        base.Start();
        // Registered in Start and removed in OnDestroy, so the event cannot call into a destroyed
        // list.
        EventDispatcher.AddListener(EventKey.OnChangeGemCoin, ReloadLockStateItem);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.OnChangeGemCoin, ReloadLockStateItem);
    }

    public override void LoadItemData()
    {
        base.LoadItemData();
        SpawnBtnInventory(DataManager.instance.OwnedCharacterData.Datas);
    }

    public void SpawnBtnInventory(List<CharacterInfor> characterInfors)
    {
        // Replaced on every call, so only buttons spawned by this call are tracked afterwards.
        listBtnInventory = new List<RectTransform>();
        for (int i = 0; i < characterInfors.Count; i++)
        {
            RectTransform newBtnInventory = Instantiate(btnInventory, myRect).GetComponent<RectTransform>();
            int index = i;
            newBtnInventory.GetComponent<ButtonBase>().onClick.AddListener(() =>
            {
                // The distance from the button's centre to the list's centre. With a width of 1000
                // and a button at x 700 this is -200, so the list moves left and recycles in
                // direction -1. Recycling and refocus use 0.11 against the move's 0.1.
                var worldMove = myRect.sizeDelta.x / 2 - newBtnInventory.anchoredPosition.x;
                OnMoveListInventory(worldMove, 0.1f);
                OnRecycleInventory(worldMove > 0 ? +1 : -1, 0.11f);
                OnFocusInventoryCenter(0, 0.11f);
            });
            var newItemInventory = newBtnInventory.GetComponent<InventoryCharacterItem>();
            newItemInventory.SetData(characterInfors[i], "00");
            // Anchors at the top-left corner (0,1) make x run from the left edge, and -height/2
            // centres the button vertically. With width 200 and spacing 20, buttons sit at x 100,
            // 320, 540 and so on.
            newBtnInventory.anchorMin = Vector2.up;
            newBtnInventory.anchorMax = Vector2.up;
            newBtnInventory.anchoredPosition = new Vector2(i * (newBtnInventory.sizeDelta.x + spacing) + newBtnInventory.sizeDelta.x / 2, -myRect.sizeDelta.y / 2);
            listBtnInventory.Add(newBtnInventory);
        }
    }

    protected override IEnumerator OnFocusInvntoryCenterDelay(float time, float timeDelay = 0)
    {
        yield return base.OnFocusInvntoryCenterDelay(time, timeDelay);
        for (int i = 0; i < listBtnInventory.Count; i++)
        {
            var worldMove = myRect.sizeDelta.x / 2 - listBtnInventory[i].anchoredPosition.x;
            // The first button whose centre is within half a width plus half a spacing of the list
            // centre wins. With width 200 and spacing 20 that is under 110.
            if (Mathf.Abs(worldMove) < listBtnInventory[i].sizeDelta.x / 2 + spacing / 2)
            {
                if (preCenterItem != null)
                {
                    // The previous centre item is deselected without a card, so only its icons
                    // change back; the card moves to the new item on the next line.
                    preCenterItem.OnItemSelected(false);
                }
                var inventoryWeaponItem = listBtnInventory[i].GetComponent<InventoryCharacterItem>();
                inventoryWeaponItem.OnItemSelected(true, selectCard.GetComponent<RectTransform>());
                var charInfor = inventoryWeaponItem.Data;
                // Stars are currentLevel plus 1, so level -1 sends 0, which UpdateStars raises to
                // one star.
                characterBagPanel.InventoryCharacterInfo.UpdateCharacterInfo(charInfor.currentLevel + 1, charInfor.Name, charInfor.CurrentSkin.ImageName);
                preCenterItem = inventoryWeaponItem;
                OpenTabFlexiableWithLevelWeapon(charInfor, 1, inventoryWeaponItem);
                // Closes the small gap still left so the chosen button sits exactly at the centre.
                OnMoveListInventory(worldMove, time);
                break;
            }
        }
        // Runs whether or not a centre button was found.
        ReloadLockStateItem();
    }
    private void OpenTabFlexiableWithLevelWeapon(CharacterInfor charInfor, int nextLevel, InventoryCharacterItem inventoryWeaponItem)
    {
        if (characterBagPanel.InventoryPageType == InventoryPageType.Hero)
        {
            preCenterItem = inventoryWeaponItem;
            characterBagPanel.CharacterExtendContent.StatsContent.OnChangeInventoryData(charInfor);
            characterBagPanel.CharacterExtendContent.SkinsContent.OnChangeInventoryData(charInfor);
            // A level of -1 opens tab 0; any other level reopens the tab already shown.
            if (charInfor.currentLevel == -1)
            {
                characterBagPanel.CharacterExtendContent.OnTheBtnTabSelected(0);
            }
            else
            {
                characterBagPanel.CharacterExtendContent.OnOpenCurrentContent();
            }
        }
    }

    public void ReloadWhenPassiveChange(List<int> listPassiveIsEquied)
    {
        for (int i = 0; i < listBtnInventory.Count; i++)
        {
            var charItem = listBtnInventory[i].GetComponent<InventoryCharacterItem>();
            // Every item is unlocked first and then relocked on a match, so an ID dropped from the
            // list clears its lock. The guard in OnLockPassive makes duplicate IDs harmless.
            charItem.UnLockPassive();
            for (int j = 0; j < listPassiveIsEquied.Count; j++)
            {
                if (charItem.Data.ID == listPassiveIsEquied[j])
                {
                    charItem.OnLockPassive();
                }
            }
        }
    }

    public void ReloadLockStateItem()
    {
        foreach (var item in listBtnInventory)
        {
            item.GetComponent<InventoryCharacterItem>().ReloadStateUnlock();
        }
    }
}
