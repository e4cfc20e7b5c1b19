/*
 * Shows one chest in the shop list and keeps its buy or free button up to date. Init stores the
 * SMChest, picks the background frame by type, fills the art and counts, and then calls
 * UpdateButtonStatus. That method shows either a priced buy button or the free button. While a
 * free-chest timer runs, Update counts down one hour from PrefData.FreeChestTime, then clears the
 * timer and refreshes the buttons. Both buttons lead to BuyClicked, which opens ChestDetailPopup
 * when the balance is enough.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestItem : MonoBehaviour
{
    #region Inspector Settings

    [SerializeField]
    [Header("Background")]
    private Image background;
    [SerializeField]
    private GameObject tagBest;
    [SerializeField]
    private Sprite[] bgFrame;

    [Header("Detail")]
    [SerializeField]
    private Image imgChest;
    [SerializeField]
    private TextMeshProUGUI txtTitle;
    [SerializeField]
    private TextMeshProUGUI txtItemAmount;
    [SerializeField]
    private TextMeshProUGUI txtBuyTitle;
    [SerializeField]
    private ButtonBase btnBuy;
    [SerializeField]
    private ButtonBase btnInfo;
    [SerializeField]
    private ButtonBase btnFree;
    [SerializeField]
    private GameObject imgFreeNormal;
    [SerializeField]
    private GameObject imgFreeDisable;
    [SerializeField]
    private TextMeshProUGUI txtBtnFreeTimeCountDown;

    [Header("Prefab")]
    [SerializeField]
    private GameObject detailPopupPrefab;

    #endregion

    /// <summary>
    /// True while the free chest is cooling down. It is copied from PrefData.HasFreeChestTimer in
    /// UpdateButtonStatus and gates the per-frame countdown in Update.
    /// </summary>
    private bool isInFreeCountDown;
    public SMChest chestInfo { get; private set; }

    private void OnEnable()
    {
        // Re-enabling the tile refreshes its buttons, which picks up a timer started elsewhere,
        // but only once Init has set a chest.
        if (chestInfo == null) return;
        UpdateButtonStatus();
    }

    private void Start()
    {
        btnInfo.onClick.AddListener(ShowInfo);
        btnBuy.onClick.AddListener(BuyClicked);
        btnFree.onClick.AddListener(BuyClicked);
    }

    private void Update()
    {
        if (!isInFreeCountDown) return;

        // Counts the seconds since the last free opening. For example, at 600 s elapsed the label
        // shows 3000 s left, and at 3600 s or more the cooldown ends.
        int offTime = Utilities.GetCurrentUnixTime() - PrefData.FreeChestTime;
        if (offTime >= 3600)
        {
            PrefData.HasFreeChestTimer = false;
            isInFreeCountDown = false;
            UpdateButtonStatus();
        }
        else
        {
            txtBtnFreeTimeCountDown.text = Utilities.ConvertToShortTimeString(3600 - offTime);
        }
    }

    public void Init(SMChest chest)
    {
        if (chest == null)
        {
            Sydelio.Common.Logs.LogError("ChestData Null");
            return;
        }
        chestInfo = chest;
        txtTitle.text = chestInfo.Name;
        tagBest.SetActive(chest.Type == SMChestType.Epic);
        var typeIndex = (int)chest.Type;
        // The type's enum value indexes bgFrame, and any value past the end of the array falls
        // back to frame 0.
        if (typeIndex >= bgFrame.Length)
        {
            typeIndex = 0;
        }
        background.sprite = bgFrame[typeIndex];
        txtItemAmount.text = string.Format("x{0}", chestInfo.AMaterialAmount + chestInfo.BMaterialAmount + chestInfo.SMaterialAmount);

        imgChest.sprite = Global.Instance.SpriteCache.GetShopUISprite(chestInfo.ImageName);
        imgChest.SetNativeSize();

        UpdateButtonStatus();
    }

    public void UpdateButtonStatus()
    {
        // Exactly one of the two buttons is active: buy when Cost is above zero, free otherwise.
        btnBuy.gameObject.SetActive(chestInfo.Cost > 0);
        btnFree.gameObject.SetActive(!btnBuy.gameObject.activeSelf);

        if (btnBuy.gameObject.activeSelf)
        {
            // Cost is shown as the plain number, so 2500 shows as 2500.
            txtBuyTitle.text = string.Format("<sprite=\"text_icon\" name=\"{0}\"/> {1}", chestInfo.IsGemCost ? "gem" : "coin", chestInfo.Cost);
        }
        else
        {
            isInFreeCountDown = PrefData.HasFreeChestTimer;

            btnFree.interactable = !isInFreeCountDown;
            imgFreeNormal.SetActive(!isInFreeCountDown);
            imgFreeDisable.SetActive(isInFreeCountDown);
        }
    }

    public void Shake()
    {
    }

    #region Event

    /// <summary>
    /// Free clicks also land here; with zero cost both balance checks fail, so they go straight to
    /// ShowInfo. The actual spending happens in ChestDetailPopup.
    /// </summary>
    private void BuyClicked()
    {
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
            ShowInfo();
        }
    }

    private void ShowInfo()
    {
        // Besides showing the details, the first opening of chest 3 or 4 before rating is done
        // sets CanShowRatePopup, just once, guarded by RateFirstOpenChest34.
        Popup.Instance.ShowPopup<ChestDetailPopup>(detailPopupPrefab, chestInfo);
        if (!PrefData.RatePopupDone)
        {
            if (chestInfo.Id == 3 || chestInfo.Id == 4)
            {
                if (!Global.Instance.rateCondt.RateFirstOpenChest34)
                {
                    PrefData.CanShowRatePopup = true;
                    Global.Instance.rateCondt.RateFirstOpenChest34 = true;
                }
            }
        }
    }

    #endregion
}
