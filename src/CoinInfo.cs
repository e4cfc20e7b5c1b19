/*
 * Currency display that reads the coin balance from PrefData and uses the Coin event key. Clicking
 * it opens the shop on its coin tab.
 */
using Sydelio.Common;

public class CoinInfo : CurrencyInfo {

	protected override int CurrentValue {
		get {
			return PrefData.CurrentCoin;
		}
	}

	protected override void SetUpKeyEvent() {
		KeyEvent = (int)KeyValue.Coin;
	}

	private void Start() {
		GetComponent<ButtonBase>().onClick.AddListener(() => Menu.Instance.ShowShopPanel(ShopPanel.Tab.Coin));
	}
}
