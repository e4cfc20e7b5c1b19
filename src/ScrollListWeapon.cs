using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontal weapon strip of the weapon bag; the card nearest the centre of the strip becomes the
/// weapon the craft view, its tabs and the left panel show.
/// </summary>
public class ScrollListWeapon : ScrollListInventory<WeaponInfor>
{
    [SerializeField] protected WeaponBagPanel weaponBagPanel;
    [SerializeField] protected WeaponCraftContent weaponCraftContent;
    [SerializeField] protected WeaponExtendContent weaponExtendContent;

    protected InventoryWeaponItem preCenterItem;

    public override void LoadItemData()
    {
        base.LoadItemData();
        SpawnBtnInventory(DataManager.instance.UserWeaponData.Datas);
        // The tutorial's craft step crafts the boomerang (weapon 6): the list opens on its card.
        if (Global.Instance.GameMode == GameMode.Tutorial)
        {
            int index = DataManager.instance.UserWeaponData.Datas.FindIndex(w => w.n_Id == 6);
            foreach (var btn in listBtnInventory) btn.anchoredPosition -= new Vector2(index * (btn.sizeDelta.x + spacing), 0);
        }
    }

    public void SpawnBtnInventory(List<WeaponInfor> weaponInfors)
    {
        listBtnInventory = new List<RectTransform>();
        for (int i = 0; i < weaponInfors.Count; i++)
        {
            RectTransform newBtnInventory = Instantiate(btnInventory, myRect).GetComponent<RectTransform>();
            newBtnInventory.GetComponent<ButtonBase>().onClick.AddListener(() =>
            {
                // As the hero strip: the tapped card moves to the centre and is picked there.
                var worldMove = myRect.sizeDelta.x / 2 - newBtnInventory.anchoredPosition.x;
                OnMoveListInventory(worldMove, 0.1f);
                OnRecycleInventory(worldMove > 0 ? +1 : -1, 0.11f);
                OnFocusInventoryCenter(0, 0.11f);
            });
            newBtnInventory.GetComponent<InventoryWeaponItem>().SetData(weaponInfors[i]);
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
            if (Mathf.Abs(worldMove) < listBtnInventory[i].sizeDelta.x / 2 + spacing / 2)
            {
                if (preCenterItem != null)
                {
                    preCenterItem.OnItemSelected(false);
                }
                var inventoryWeaponItem = listBtnInventory[i].GetComponent<InventoryWeaponItem>();
                inventoryWeaponItem.OnItemSelected(true, selectCard.GetComponent<RectTransform>());
                var weaponInfor = inventoryWeaponItem.Data;
                weaponBagPanel.InventoryLeftPanelInfo.UpdateWeaponInfo(weaponInfor.currentLevel + 1, weaponInfor.Name, Global.Instance.SpriteCache.GetSwordSprite(weaponInfor.Id));
                weaponExtendContent.StatsContent.OnChangeInventoryData(weaponInfor);
                weaponExtendContent.SkinsContent.OnChangeInventoryData(weaponInfor);
                // A weapon not crafted yet has no stats or skins to show: no tab is open.
                if (weaponInfor.currentLevel == -1)
                {
                    weaponExtendContent.OnTheBtnTabSelected(weaponExtendContent.BtnTabs.Length);
                }
                weaponCraftContent.OnUpdateWeaponInfo(weaponInfor);
                preCenterItem = inventoryWeaponItem;
                OnMoveListInventory(worldMove, time);
                break;
            }
        }
    }
}
