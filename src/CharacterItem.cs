/*
 * Shows one character as a shop tile and handles buying it. Init stores the CharacterInfor, fills
 * the title and the model, and calls UpdateButton. UpdateButton picks the button's sprite, state
 * and price text from IsHideInfo, IsOwn and NextLevelInfor.Price. A click goes through
 * OnBtnBuyClicked to BuyByCoin or BuyByGem. Each of those compares the cost with the balance in
 * PrefData and then either offers the shop or asks for confirmation. Confirming calls
 * OnBuySuccessfully, which raises a usage counter, unlocks the character through DataManager and
 * refreshes the button.
 */
using System;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI TxtTitle;
    [SerializeField] private Text TxtDescription;
    [SerializeField] private Transform characterContainer;
    [SerializeField] private ButtonBase BtnBuy;
    [SerializeField] private Sprite ownedSprite;
    [SerializeField] private Sprite notOwnSprite;

    /// <summary>
    /// Set only by Init, and stays null until Init gets a non-null character; UpdateButton and
    /// every buy handler read it without a null check.
    /// </summary>
    public CharacterInfor info { get; private set; }

    /// <summary>
    /// OnUnlockNewHero re-runs UpdateButton; the matching removal is in OnDestroy so a destroyed tile is
    /// not called back.
    /// </summary>
    private void RegisterEventDispatcher()
    {
        Sydelio.Common.EventDispatcher.AddListener(Sydelio.Common.EventKey.OnUnlockNewHero, UpdateButton);
    }

    private void OnDestroy()
    {
        Sydelio.Common.EventDispatcher.RemoveListener(Sydelio.Common.EventKey.OnUnlockNewHero, UpdateButton);
    }

    /// <summary>
    /// The listener and the click handler are attached once here, so calling Init again to rebind
    /// the tile adds no duplicate handlers.
    /// </summary>
    void Start()
    {
        RegisterEventDispatcher();
        BtnBuy.onClick.AddListener(OnBtnBuyClicked);
    }

    public void Init(CharacterInfor character)
    {
        // A null character leaves the earlier info and UI as they were.
        if (character == null) return;
        info = character;
        // A hidden character shows "???" for its name, and its model is tinted black below, so
        // only a silhouette shows.
        TxtTitle.text = info.IsHideInfo ? "???" : info.Name;
        Global.Instance.PrefabCache.UpdateCharacterUI(characterContainer, info.ID);
        // GetChild(0) needs UpdateCharacterUI to have left at least one child in the container;
        // that child's SkeletonGraphic gets the tint.
        var owned = characterContainer.GetChild(0);
        if (owned)
        {
            var heroLockCover = owned.GetComponent<SkeletonGraphic>();
            if (heroLockCover)
            {
                heroLockCover.color = info.IsHideInfo ? Color.black : Color.white;
            }
        }
        UpdateButton();
    }

    public void UpdateButton()
    {
        // There are three states: hidden (button disabled, "???"), owned (title "Owned" and
        // ownedSprite), and for sale, where the title comes from the price entries.
        if (info.IsHideInfo)
        {
            BtnBuy.SetState(false);
            BtnBuy.SetTitle("???", ButtonBase.TitleType.TMP);
        }
        else
        {
            // The button's first child holds the Image that takes the owned or not-owned
            // background sprite.
            BtnBuy.transform.GetChild(0).GetComponent<Image>().sprite = info.IsOwn ? ownedSprite : notOwnSprite;
            if (info.IsOwn)
            {
                BtnBuy.SetState(true);
                BtnBuy.SetTitle("Owned", ButtonBase.TitleType.TMP);
            }
            else
            {
                BtnBuy.gameObject.SetActive(true);
                // Only Price[0] decides the IAP case, and every branch below also reads Price[0],
                // so Price must have at least one entry.
                if (info.NextLevelInfor.Price[0].Currency == SMCurreny.IAP)
                {
                    BtnBuy.SetTitle("BUY", ButtonBase.TitleType.Text);
                }
                else
                {
                    var iconName = "<sprite=\"text_icon\" name=\"coin\"/>";
                    var priceText = string.Empty;
                    // With more than one price, the label shows a combined coin_gem icon and "BUY"
                    // with no number. With a single Diamond price of 1500, it shows the gem icon
                    // and then 1500 as formatted by ToKFormat.
                    if (info.NextLevelInfor.Price.Length > 1)
                    {
                        iconName = "<sprite=\"text_icon\" name=\"coin_gem\"/>";
                        priceText = "BUY";
                    }
                    else
                    {
                        priceText = info.NextLevelInfor.Price[0].Cost.ToKFormat();
                        if (info.NextLevelInfor.Price[0].Currency == SMCurreny.Diamond)
                        {
                            iconName = "<sprite=\"text_icon\" name=\"gem\"/>";
                        }
                    }

                    BtnBuy.SetTitle(string.Format("{0} {1}", iconName, priceText), ButtonBase.TitleType.TMP);
                    // Interactable is set only on the coin and gem path; the IAP path leaves it as
                    // it was.
                    BtnBuy.interactable = true;
                }
            }
        }
    }

    private void OnBtnBuyClicked()
    {
        // A multi-price item lets the player choose: the confirm popup's two actions map to
        // BuyByCoin and BuyByGem, and its two labels show each cost.
        if (info.NextLevelInfor.Price.Length > 1)
        {
            var coinInfo = info.NextLevelInfor.GetPrice(SMCurreny.Coin);
            var gemInfo = info.NextLevelInfor.GetPrice(SMCurreny.Diamond);
            Popup.Instance.ShowConfirmPopup(BuyByCoin,
                                            BuyByGem,
                                            "Do you want to buy this pack?", string.Empty,
                                            true,
                                            string.Format("{0}{1}", "<sprite=\"text_icon\" name=\"coin\"/>", coinInfo.Cost.ToKFormat()),
                                            string.Format("{0}{1}", "<sprite=\"text_icon\" name=\"gem\"/>", gemInfo.Cost.ToKFormat()));
            return;
        }

        // A single price goes straight to the handler for its currency; any other currency, such
        // as IAP, does nothing here.
        var price = info.NextLevelInfor.Price[0];
        if (price.Currency == SMCurreny.Coin)
        {
            BuyByCoin();
        }
        else if (price.Currency == SMCurreny.Diamond)
        {
            BuyByGem();
        }
    }

    private void BuyByCoin()
    {
        var coinInfo = info.NextLevelInfor.GetPrice(SMCurreny.Coin);
        // On a shortfall, the popup's confirm action opens the Coin tab of the shop and nothing is
        // spent.
        if (coinInfo.Cost > PrefData.CurrentCoin)
        {
            Popup.Instance.ShowConfirmPopup(() => Menu.Instance.ShowShopPanel(ShopPanel.Tab.Coin),
                null,
                String.Format("You don't have enough <sprite=\"text_icon\" name=\"coin\"/>{0}\nWould you like to buy some?", coinInfo.Cost.ToKFormat()),
                string.Empty, true, "Yes", "No");

            return;
        }

        // The purchase happens only in the confirm callback; the cancel action is null.
        Popup.Instance.ShowConfirmPopup(() => OnBuySuccessfully(SMCurreny.Coin, coinInfo.Cost),
            null,
            String.Format("Use {0}{1} to buy <color=\"yellow\">{2}</color>\n{3}", "<sprite=\"text_icon\" name=\"coin\"/>", coinInfo.Cost.ToKFormat(), info.Name, "Are you sure?"),
            string.Empty, true, "Yes", "No");
    }

    private void BuyByGem()
    {
        // Same flow as BuyByCoin, checked against the gem balance, and it opens the Gem tab on a
        // shortfall.
        var gemInfo = info.NextLevelInfor.GetPrice(SMCurreny.Diamond);
        if (gemInfo.Cost > PrefData.CurrentGem)
        {
            Popup.Instance.ShowConfirmPopup(() => Menu.Instance.ShowShopPanel(ShopPanel.Tab.Gem),
                null,
                String.Format("You don't have enough <sprite=\"text_icon\" name=\"gem\"/>{0}\nWould you like to buy some?", gemInfo.Cost.ToKFormat()),
                string.Empty, true, "Yes", "No");

            return;
        }

        Popup.Instance.ShowConfirmPopup(() => OnBuySuccessfully(SMCurreny.Diamond, gemInfo.Cost),
            null,
            String.Format("Use {0}{1} to buy <color=\"yellow\">{2}</color>\n{3}", "<sprite=\"text_icon\" name=\"gem\"/>", gemInfo.Cost.ToKFormat(), info.Name, "Are you sure?"),
            string.Empty, true, "Yes", "No");
    }

    /// <summary>
    /// Called only from the confirm callbacks. The value parameter is not read here;
    /// UnLockCharacter receives the chosen currency.
    /// </summary>
    private void OnBuySuccessfully(SMCurreny option, int value)
    {
        if (option == SMCurreny.Coin)
        {
            PrefData.UseCoinShopPref++;
        }
        else if (option == SMCurreny.Diamond)
        {
            PrefData.UseGemShopPref++;
        }

        DataManager.instance.UnLockCharacter(info, option, false);
        // Refreshes this tile right after the unlock, without relying on the OnUnlockNewHero
        // listener.
        UpdateButton();
    }
}
