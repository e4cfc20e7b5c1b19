/*
 * Shows a chest's detail popup and handles buying the chest or opening it for free after an ad.
 * Show stores the SMChest passed as data before the base class shows the frame. Start then calls
 * InitData with it to fill the title, material counts, art, title colour and visible button. Buy
 * checks the gem or coin balance in PrefData, then either points to the shop or calls
 * OnBuySuccessfully, which spends the cost and opens OpenChestPopup. ShowFree plays a reward video
 * and, on success, opens the same popup and starts the free-chest timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Sydelio.Common;
using TMPro;

public class ChestDetailPopup : MonoFrame
{
    [SerializeField] private TextMeshProUGUI txtTitle;
    [SerializeField] private GameObject matGoS;
    [SerializeField] private GameObject matGoA;
    [SerializeField] private GameObject matGoB;
    [SerializeField] private TextMeshProUGUI txtDescription;
    [SerializeField] private TextMeshProUGUI txtAmountTotal;
    [SerializeField] private TextMeshProUGUI txtMatS;
    [SerializeField] private TextMeshProUGUI txtMatA;
    [SerializeField] private TextMeshProUGUI txtMatB;

    [SerializeField] private Sprite legendBloomSprite;
    [SerializeField] private Sprite rareBloomSprite;

    [SerializeField] private Image imgChest;
    [SerializeField] private Image imgShining;
    [SerializeField] private Image imgChestBloom;

    [SerializeField] private ButtonBase btnBuy;
    [SerializeField] private ButtonBase btnFree;

    /// <summary>
    /// Set by Show from its data argument; a null or non-SMChest argument leaves it null, and
    /// InitData then dereferences it.
    /// </summary>
    private SMChest chestInfo;

    protected override void Start()
    {
        base.Start();
        InitData(chestInfo);
        btnBuy.onClick.AddListener(Buy);

        // Only free chests get the free-button handler, and that button starts non-interactable
        // while a free-chest timer is running.
        if (chestInfo.Type != SMChestType.Free) return;

        btnFree.onClick.AddListener(ShowFree);
        if (PrefData.HasFreeChestTimer)
        {
            btnFree.SetInteract(false, 0, 0);
        }
    }

    private void InitData(SMChest chest)
    {
        gameObject.SetActive(true);
        chestInfo = chest;
        txtTitle.text = chestInfo.Name;
        txtDescription.text = chestInfo.Description;
        // The total is the sum of the three material amounts; for example, 2 S, 3 A and 5 B show
        // as "x10".
        txtAmountTotal.text = string.Format("x{0}", chestInfo.SMaterialAmount + chestInfo.AMaterialAmount + chestInfo.BMaterialAmount);
        var tmProUGUIs = matGoS.GetComponent<TextMeshProUGUI>();
        // The label on the S material object is replaced only for chest ids 3 and 4; other ids
        // keep the prefab's text.
        if (chest.Id == 3)
        {
            tmProUGUIs.text = "S";
        }
        else if (chest.Id == 4)
        {
            tmProUGUIs.text = "S,P";
        }
        // Each material row shows only when its amount is above zero.
        if (chestInfo.SMaterialAmount > 0)
        {
            matGoS.SetActive(true);
            txtMatS.text = string.Format("x{0}", chestInfo.SMaterialAmount);
        }
        else
        {
            matGoS.SetActive(false);
        }
        if (chestInfo.AMaterialAmount > 0)
        {
            matGoA.SetActive(true);
            txtMatA.text = string.Format("x{0}", chestInfo.AMaterialAmount);
        }
        else
        {
            matGoA.SetActive(false);
        }
        if (chestInfo.BMaterialAmount > 0)
        {
            matGoB.SetActive(true);
            txtMatB.text = string.Format("x{0}", chestInfo.BMaterialAmount);
        }
        else
        {
            matGoB.SetActive(false);
        }

        imgChest.sprite = Global.Instance.SpriteCache.GetShopUISprite(chestInfo.ImageName);
        imgChest.SetNativeSize();

        // The chest type picks the bloom sprite and title colour. Normal and Free hide the bloom
        // and shine images, and any other type throws.
        switch (chestInfo.Type)
        {
            case SMChestType.Epic:
                imgChestBloom.sprite = legendBloomSprite;
                txtTitle.color = Utilities.hexToColor("FFCA15FF");
                break;
            case SMChestType.Rare:
                imgChestBloom.sprite = rareBloomSprite;
                txtTitle.color = Utilities.hexToColor("00ABFFFF");
                break;
            case SMChestType.Normal:
                imgChestBloom.gameObject.SetActive(false);
                imgShining.gameObject.SetActive(false);
                txtTitle.color = Utilities.hexToColor("65DD2CFF");
                break;
            case SMChestType.Free:
                imgChestBloom.gameObject.SetActive(false);
                imgShining.gameObject.SetActive(false);
                txtTitle.color = Utilities.hexToColor("FFFFFFFF");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // A cost of zero or less shows only the free button; otherwise only the buy button shows,
        // with a gem or coin icon chosen by IsGemCost.
        if (chestInfo.Cost <= 0)
        {
            btnFree.gameObject.SetActive(true);
            btnBuy.gameObject.SetActive(false);
        }
        else
        {
            btnFree.gameObject.SetActive(false);
            var buyTitle = string.Format("<sprite=\"text_icon\" name=\"{0}\"/> {1}", chestInfo.IsGemCost ? "gem" : "coin", chestInfo.Cost.ToKFormat());

            btnBuy.SetTitle(buyTitle, ButtonBase.TitleType.TMP);
            btnBuy.gameObject.SetActive(true);
        }
    }

    private void ShowFree()
    {
        // In the success callback the chest popup opens first, and the timer steps below run only
        // for a zero-cost chest; the second callback logs a failed ad.
        Ads.ShowRewardVideo(chestInfo.Name, () =>
        {
            Popup.Instance.ShowPopup<OpenChestPopup>(Global.Instance.PrefabCache.OpenChestPopup, chestInfo);
            if (chestInfo.Cost != 0) return;
            // Stores the unix time of this free opening, which ChestItem uses to count down the
            // cooldown; the shop panel's free chest is then refreshed.
            PrefData.FreeChestTime = Utilities.GetCurrentUnixTime();
            PrefData.HasFreeChestTimer = true;
            Menu.Instance.ShopPanel.UpdateFreeChest();
            btnFree.SetInteract2(false);
            Tracking.LogRewardAds(Tracking.AdsType.OpenChestIShop, true);
        }, () => Tracking.LogRewardAds(Tracking.AdsType.OpenChestIShop, false));
    }

    private void Buy()
    {
        // Checks the balance in the chest's own currency. On a shortfall, the confirm action opens
        // the matching shop tab; if the player can afford it, the purchase goes ahead with no
        // confirmation step.
        if (chestInfo.IsGemCost && chestInfo.Cost > PrefData.CurrentGem)
        {
            Popup.Instance.ShowConfirmPopup(() =>
            {
                Menu.Instance.ShowShopPanel(ShopPanel.Tab.Gem);
            }, null, string.Format("You don't have enough <sprite=\"text_icon\" name=\"gem\"/>{0}\nWould you like to buy some?", chestInfo.Cost.ToKFormat()),
            string.Empty, true, "Yes", "No");
        }
        else if (!chestInfo.IsGemCost && chestInfo.Cost > PrefData.CurrentCoin)
        {
            Popup.Instance.ShowConfirmPopup(() =>
            {
                Menu.Instance.ShowShopPanel(ShopPanel.Tab.Coin);
            }, null, string.Format("You don't have enough <sprite=\"text_icon\" name=\"coin\"/>{0}\nWould you like to buy some?", chestInfo.Cost.ToKFormat()),
            string.Empty, true, "Yes", "No");
        }
        else
        {
            OnBuySuccessfully();
        }
    }

    private void OnBuySuccessfully()
    {
        if (chestInfo.IsGemCost)
        {
            // A negative amount spends the cost; the chest popup opens only after the balance
            // update.
            PrefData.UpdateGem(-chestInfo.Cost, SMScene.Shop, true);
        }
        else
        {
            PrefData.UpdateCoin(-chestInfo.Cost, SMScene.Shop, true);
        }
        Popup.Instance.ShowPopup<OpenChestPopup>(Global.Instance.PrefabCache.OpenChestPopup, chestInfo);
    }

    public override void Show(object arrayData = null, bool animated = false)
    {
        // Stored here so that Start and InitData have the chest to display.
        chestInfo = arrayData as SMChest;
        base.Show(arrayData, animated);
    }
}
