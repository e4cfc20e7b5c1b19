/*
 * Displays one limited-time shop pack and handles buying it. Init copies the pack data into the
 * UI. UpdateButtonBuyState then sets the buy button's title and click handler from ownership and
 * currency. UpdateOpenState compares server time with the open and end times to choose Coming
 * soon, Limited Pack or Ended, and a one-second repeating invoke counts down to the next change.
 * Gem and IAP purchases both finish in OnBuyPackSuccess.
 */
using System;
using Sydelio.Common;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class LimitedPackItem : MonoBehaviour
{
    [SerializeField]
    private Image mainIcon;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtName;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtValue;

    [SerializeField]
    private GameObject bonusObj;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtDescription;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtTimeLeftCoundown;

    [SerializeField]
    private ButtonBase btnBuy;

    /// <summary>
    /// Seconds until the next phase change (opening or ending), ticked down by UpdateTotalTimeLeft.
    /// </summary>
    private double totalTimeLeft;
    private LimitedPackInfo info;

    public void Init(LimitedPackInfo infomation)
    {
        this.info = infomation;
        // A null pack is still stored, but the UI is left untouched and no countdown starts.
        if (info == null)
        {
            return;
        }
        
        this.txtName.text = info.name;
        this.mainIcon.sprite = info.mainIcon;
        this.mainIcon.SetNativeSize();
        // Multiplies the current scale instead of assigning it, and a scale of zero or less counts
        // as 1; e.g. 1.5 enlarges the native-size icon by half.
        this.mainIcon.transform.localScale *= this.info.scale > 0 ? info.scale : 1;
        this.mainIcon.rectTransform.anchoredPosition = this.info.anchorPos;

        this.txtValue.text = string.Format("<size=75%>x</size>{0}", this.info.materialValue.ToString());
        
        this.bonusObj.SetActive(this.info.hasBonusChest);
        
        // Title and listener are set first, and UpdateOpenState then decides whether the button is
        // shown and enabled for the current phase.
        UpdateButtonBuyState();
        
        UpdateOpenState();
    }

    private void UpdateOpenState()
    {
        //set Time
        double currentTimeInSeconds = DataManager.instance.ServerSetting.Time.ToTimeSpan().TotalSeconds;
        double openTimeInSeconds = info.openTime.ToTimeSpan().TotalSeconds;
        double endTimeInSeconds = info.endTime.ToTimeSpan().TotalSeconds;
        // Example: opening 100 s from now gives Coming soon with a 100 s countdown and no buy
        // button; an end time already passed gives Ended; otherwise the pack is on sale until its
        // end.
        if (openTimeInSeconds > currentTimeInSeconds)
        {
            txtDescription.text = "Coming soon...";
            totalTimeLeft = openTimeInSeconds - currentTimeInSeconds;
            // Cancelling first keeps a single repeating countdown when this method is re-entered
            // from UpdateTotalTimeLeft.
            if (IsInvoking(nameof(UpdateTotalTimeLeft)))
            {
                CancelInvoke(nameof(UpdateTotalTimeLeft));
            }
            InvokeRepeating(nameof(UpdateTotalTimeLeft), 1, 1);
            btnBuy.gameObject.SetActive(false);
        }
        else if (endTimeInSeconds < currentTimeInSeconds)
        {
            txtDescription.text = "Ended!";
            this.txtTimeLeftCoundown.gameObject.SetActive(false);
            btnBuy.gameObject.SetActive(false);
        }
        else
        {
            btnBuy.gameObject.SetActive(true);
            btnBuy.SetState(!PrefData.IsOwnedPack(info.packID));
            txtDescription.text = "Limited Pack!";
            totalTimeLeft = endTimeInSeconds - currentTimeInSeconds;
            if (IsInvoking(nameof(UpdateTotalTimeLeft)))
            {
                CancelInvoke(nameof(UpdateTotalTimeLeft));
            }
            InvokeRepeating(nameof(UpdateTotalTimeLeft), 1, 1);
        }
    }

    private void UpdateButtonBuyState()
    {
        //set Title buy
        if (PrefData.IsOwnedPack(info.packID))
        {
            this.btnBuy.SetState(false);
            this.btnBuy.SetTitle("OWNED", ButtonBase.TitleType.TMP);
        }
        else
        {
            // Clearing first leaves exactly one purchase handler after repeated calls.
            this.btnBuy.onClick.RemoveAllListeners();
            this.btnBuy.onClick.AddListener(OnClickButtonBuy);
            if (info.currency == SMCurreny.Diamond)
            {
                this.btnBuy.SetTitle(string.Format("<sprite=\"text_icon\" name=\"gem\"/>{0}", info.price.ToString()),
                    ButtonBase.TitleType.TMP);
            }
            else if (info.currency == SMCurreny.IAP)
            {
                var iap = MonoService<UnityIap>.Instance;
                // The configured price is passed as a decimal with a dollar symbol and USD code;
                // the title shows the returned price followed by its symbol.
                var localPrice = iap.GetLocalPrice(info.packID, (decimal) info.price, "$", "USD");
                this.btnBuy.SetTitle(localPrice.localizedPrice.ToString() + localPrice.symbol, ButtonBase.TitleType.Text);
            }
        }
    }

    /// <summary>
    /// Runs once a second. The state refresh fires only when the decrement takes the remainder
    /// below zero, e.g. 0.4 becomes -0.6, is clamped to 0, and UpdateOpenState moves to the next
    /// phase.
    /// </summary>
    private void UpdateTotalTimeLeft()
    {
        if (totalTimeLeft > 0)
        {
            totalTimeLeft--;
            this.txtTimeLeftCoundown.text = "<sprite=\"text_icon\" name=\"clock\"/>" +
                                            Utilities.ConvertToTimeFormat3(totalTimeLeft);
            if (totalTimeLeft < 0)
            {
                totalTimeLeft = 0;
                UpdateOpenState();
            }
        }
    }

    private void OnClickButtonBuy()
    {
        if (info.currency == SMCurreny.Diamond)
        {
            // Gems are not deducted here but in OnBuyPackSuccess; with too few gems the confirm
            // popup's Yes opens the gem tab of the shop.
            if (PrefData.CurrentGem < info.price)
            {
                Popup.Instance.ShowConfirmPopup(() => Menu.Instance.ShowShopPanel(ShopPanel.Tab.Gem),
                    null,
                    string.Format("You don't have enough <sprite=\"text_icon\" name=\"gem\"/>{0}\nWould you like to buy some?",
                        info.price),
                    string.Empty,
                    true,
                    "Yes",
                    "No");
                return;
            }

            OnBuyPackSuccess();
        }
        else if (info.currency == SMCurreny.IAP)
        {
            // Result arrives through the callbacks; currencies other than Diamond and IAP do
            // nothing on click.
            MonoService<UnityIap>.Instance.Buy(info.packID, OnBuyPackSuccess, OnBuyPackFailed);
        }
    }

    private void OnBuyPackSuccess()
    {
        if (info.currency == SMCurreny.Diamond)
        {
            PrefData.UpdateGem(-(int) info.price, SMScene.Shop, true);
        }
        
        GiftReward reward = new GiftReward();
        // Materials and character are each added only when set, so the reward may hold either,
        // both or neither.
        if (info.materialValue > 0)
        {
            reward.Materials = new MaterialSimpleInfo[]
            {
                new MaterialSimpleInfo(info.material.id, info.materialValue)
            };
        }

        if (info.characterID > 0)
        {
            reward.Characters = new CharacterSimpleInfo[]
            {
                new CharacterSimpleInfo(info.characterID)
            };
        }

        Popup.Instance.ShowPopup<GiftCodeRewardPopup>(Global.Instance.PrefabCache.GiftCodeRewardPopup, reward);
        //show pupop bonus chest
        if (info.hasBonusChest)
        {
            var chestList = DataManager.instance.ChestBaseData.GetChests(info.bonusChest);
            if (chestList != null && chestList.Length > 0)
            {
                // Integer Range excludes the upper bound, so any index from 0 to Length-1 can be
                // picked.
                var index = chestList.Length == 1 ? 0 : UnityEngine.Random.Range(0, chestList.Length);
                Popup.Instance.ShowPopup<OpenChestPopup>(Global.Instance.PrefabCache.OpenChestPopup, chestList[index]);
            }
        }
        
        NotificationText.Instance.Show($"Buy {info.name} Successfully"); 
        
        // Only non-consumable packs are recorded as owned, which turns the button into a disabled
        // OWNED title; consumable packs stay buyable.
        if (info.packType == ProductType.NonConsumable)
        {
            PrefData.SetOwnedPack(info.packID);
            UpdateButtonBuyState();
        }
    }

    private void OnBuyPackFailed()
    {
        NotificationText.Instance.Show("Pucharse Failure!", NotificationText.NoticeType.Error);
    }
}
