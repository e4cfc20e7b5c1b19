using Sydelio.Common;
using UnityEngine;

/// <summary>
/// Shop tile for one coin or gem offer. The offer is bought through the store, and its amount is
/// credited only once the store confirms the payment.
/// </summary>
public class ShopCoinGemItem : MonoBehaviour
{
    [SerializeField]
    private TMPro.TextMeshProUGUI txtName;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtValue;

    [SerializeField]
    private ButtonBase btnBuy;

    private SMShopCoinGem info;

    public void Init(SMShopCoinGem infomation)
    {
        this.info = infomation;
        this.txtName.text = info.Name;
        this.txtValue.text = string.Format("<size=75%>x</size>{0}", info.receiveValue.ToString());
        // The offer's cost is passed as a USD fallback for when the store has no local price.
        var localPrice = MonoService<UnityIap>.Instance.GetLocalPrice(info.Id, (decimal) info.cost, "$", "USD");
        this.btnBuy.SetTitle(localPrice.localizedPrice.ToString() + localPrice.symbol, ButtonBase.TitleType.Text);
        this.btnBuy.onClick.RemoveAllListeners();
        this.btnBuy.onClick.AddListener(() => MonoService<UnityIap>.Instance.Buy(info.Id, OnBuySuccess, OnBuyFailed));
    }

    private void OnBuySuccess()
    {
        if (info.type == CoinGemType.Coin)
        {
            PrefData.UpdateCoin(info.receiveValue, SMScene.Shop, true);
        }
        else
        {
            PrefData.UpdateGem(info.receiveValue, SMScene.Shop, true);
        }
        NotificationText.Instance.Show($"Buy {info.Name} Successfully");
    }

    private void OnBuyFailed()
    {
        NotificationText.Instance.Show("Pucharse Failure!", NotificationText.NoticeType.Error);
    }
}
