/*
 * A weapon skin picker. It fits the base class's skin buttons to a weapon's skin list, highlights
 * the chosen skin and previews its sprite in the bag panel's left info. An owned or default skin
 * is saved at once as the weapon's current skin; otherwise it shows a coin or gem unlock button
 * with the price. Data arrives through OnChangeInventoryData and is redrawn on enable and whenever
 * a weapon skin unlock event fires. The unlock buttons unlock currentSkinID, which SelectCard
 * keeps in step with the highlighted button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Sydelio.Common;
using TMPro;

public class WeaponSkinsContent : InventorySkinsContent
{
    [SerializeField] private WeaponBagPanel weaponBagPanel;
    private WeaponInfor weaponInfo;
    /// <summary>
    /// The inspector value is replaced by the weapon's current skin as soon as data arrives.
    /// </summary>
    [SerializeField] private int currentSkinID = -1;

    private GWeaponData userWeaponData
    {
        get
        {
            return DataManager.instance.UserWeaponData;
        }
    }
    private Color colorNotEnough;

    public override void Awake()
    {
        base.Awake();
        // Cost text takes this colour when the player cannot afford the skin.
        colorNotEnough = Utilities.hexToColor("DA4823FF");
        // Redraws the current weapon whenever a weapon skin is unlocked, so the unlock buttons and
        // the owned state refresh.
        EventDispatcher.AddListener(EventKey.OnNewWeaponSkinUnlocked, ReloadInventoryData);
    }

    private void OnEnable()
    {
        ReloadInventoryData();
    }

    private void OnDisable()
    {
    }

    private void ReloadInventoryData()
    {
        // Does nothing until OnChangeInventoryData has supplied a weapon.
        if (weaponInfo == null)
        {
            return;
        }
        OnChangeInventoryData(weaponInfo);
    }

    public void OnChangeInventoryData(WeaponInfor weaponInfor)
    {
        weaponInfo = weaponInfor;
        this.currentSkinID = weaponInfo.CurrentSkinId;

        //This make first Awake not active
        if (!gameObject.activeInHierarchy)
        {
            // While hidden, only the weapon and its skin ID are stored; OnEnable redraws from them
            // later.
            return;
        }

        var listSkin = weaponInfo.ListWeaponSkin;
        if (listBtnSkinItem == null || listSkin == null)
        {
            return;
        }
        // With 7 skins and 5 buttons, 2 are spawned. With 3 skins the delta is -2, so the loop
        // hides indices 4 down to 2. The loop below turns 0 to 2 back on, leaving only 3 and 4
        // hidden.
        int deltaSkin = listSkin.Count - listBtnSkinItem.Count;
        if (deltaSkin > 0)
        {
            SpawnBtnSkinItem(deltaSkin);
        }
        else
        {
            for (int i = listBtnSkinItem.Count - 1; i >= listBtnSkinItem.Count - 1 + deltaSkin; i--)
            {
                listBtnSkinItem[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < listSkin.Count; i++)
        {
            listBtnSkinItem[i].gameObject.SetActive(true);
            var inventory = listBtnSkinItem[i].GetComponent<WeaponSkinsItem>();
            inventory.UpdateStateButton(listSkin[i], listSkin[i].IsOwn, false, listSkin[i].Name);
        }
        SelectCurrentSkin();
    }

    private void SelectCurrentSkin()
    {
        // The weapon's CurrentSkinId must match some button's data, because SelectCard reads the
        // button it is given without a null check.
        var currentSelectWeaponSkin = listBtnSkinItem.Find(x => x.GetComponent<WeaponSkinsItem>().Data.Id == weaponInfo.CurrentSkinId);
        SelectCard(currentSelectWeaponSkin);
    }

    public override void AssignEventToButton()
    {
        base.AssignEventToButton();
        btnUnlockCoin.onClick.AddListener(() =>
        {
            // The skin sent is whatever SelectCard last stored, which is the highlighted card at
            // click time.
            DataManager.instance.UnlockWeaponSkin(weaponInfo.n_Id, currentSkinID, SMCurreny.Coin);
        });
        btnUnlockGem.onClick.AddListener(() =>
        {
            DataManager.instance.UnlockWeaponSkin(weaponInfo.n_Id, currentSkinID, SMCurreny.Diamond);
        });
    }

    protected override void SelectCard(ButtonBase btnSkin)
    {
        base.SelectCard(btnSkin);
        var inventorySkin = btnSkin.GetComponent<WeaponSkinsItem>();
        // This button is highlighted and every other one is cleared, so only one skin shows as
        // selected.
        inventorySkin.SelectButton(true);
        currentSkinID = inventorySkin.Data.Id;
        weaponBagPanel.InventoryLeftPanelInfo.ChangeSkinWeapon(inventorySkin.Data.Name, Global.Instance.SpriteCache.GetSwordSprite(weaponInfo.n_Id, inventorySkin.Data.Id));
        for (int i = 0; i < listBtnSkinItem.Count; i++)
        {
            if (listBtnSkinItem[i] != btnSkin)
            {
                listBtnSkinItem[i].GetComponent<WeaponSkinsItem>().SelectButton(false);
            }
        }
        // The frame is moved under the chosen button and reset in scale and position; unlike
        // InventoryItem, its anchors are left unchanged.
        imgSelectedCard.transform.SetParent(btnSkin.transform);
        imgSelectedCard.gameObject.SetActive(true);
        imgSelectedCard.transform.SetAsFirstSibling();
        imgSelectedCard.transform.localScale = Vector3.one;
        imgSelectedCard.transform.localPosition = Vector3.zero;
        var listSkin = weaponInfo.ListWeaponSkin;
        if (listSkin == null)
        {
            // Without a skin list there is nothing to buy or save, so both unlock buttons are
            // hidden.
            btnUnlockCoin.gameObject.SetActive(false);
            btnUnlockGem.gameObject.SetActive(false);
            return;
        }
        var findSkin = listSkin.Find(x => x.Id == currentSkinID);
        // Selecting an owned or default skin saves it at once and fires the change events. This
        // also happens on every redraw through SelectCurrentSkin.
        if (inventorySkin.Data.IsDefaultSkin || findSkin.IsOwn)
        {
            btnUnlockCoin.gameObject.SetActive(false);
            btnUnlockGem.gameObject.SetActive(false);
            //Change selected last skin weapon
            DataManager.instance.SaveCurrentWeaponSkin(weaponInfo.n_Id, findSkin.Id);
            EventDispatcher.Dispatch(EventKey.OnChangedWeaponSkin);
            EventDispatcher.Dispatch(EventKey.OnUpdateAchievement);
        }
        else
        {
            // A currency other than Coin or Diamond leaves both unlock buttons as they were.
            switch (inventorySkin.Data.currency)
            {
                case SMCurreny.Coin:
                    btnUnlockGem.gameObject.SetActive(false);
                    btnUnlockCoin.gameObject.SetActive(true);
                    var txtCost = btnUnlockCoin.GetComponentInChildren<TextMeshProUGUI>();
                    // The shown price comes from the button's data, but affordability is checked
                    // against the list entry. For example, 900 coins against a cost of 1000 turns
                    // the text to colorNotEnough.
                    txtCost.text = inventorySkin.Data.Cost.ToKFormat();
                    bool coinEnough = PrefData.CurrentCoin >= findSkin.Cost;
                    txtCost.color = coinEnough ? Color.white : colorNotEnough;
                    break;
                case SMCurreny.Diamond:
                    btnUnlockCoin.gameObject.SetActive(false);
                    btnUnlockGem.gameObject.SetActive(true);
                    var txtCost2 = btnUnlockGem.GetComponentInChildren<TextMeshProUGUI>();
                    // The gem price is shown as a plain number, while the coin price uses
                    // ToKFormat.
                    txtCost2.text = inventorySkin.Data.Cost.ToString();
                    bool gemEnough = PrefData.CurrentGem >= findSkin.Cost;
                    txtCost2.color = gemEnough ? Color.white : colorNotEnough;
                    break;
            }
        }
    }
}
