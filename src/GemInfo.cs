/*
 * Currency display that reads the gem balance from PrefData and uses the Gem event key. Clicking
 * it opens the shop on its gem tab.
 */
using Sydelio.Common;

public class GemInfo : Sydelio.Common.CurrencyInfo {

	protected override int CurrentValue {
		get {
			return PrefData.CurrentGem;
		}
	}

	protected override void SetUpKeyEvent() {
		KeyEvent = (int)KeyValue.Gem;
	}

	private void Start() {
		GetComponent<ButtonBase>().onClick.AddListener(() => Menu.Instance.ShowShopPanel(ShopPanel.Tab.Gem));
	}
}
