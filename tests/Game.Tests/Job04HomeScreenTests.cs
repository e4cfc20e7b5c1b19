using Host;
using Sydelio.Common;
using UnityEngine;
using Xunit;

public class Job04HomeScreenTests
{
    static T Top<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static string Text(CurrencyInfo info)
    {
        return ((TMPro.TMP_Text)SceneBuild.Get(info, "txtValue")).text;
    }

    static bool TabShown(ShopPanel.Tab tab)
    {
        return ((GameObject[])SceneBuild.Get(Menu.Instance.ShopPanel, "tabContents"))[(int)tab].activeSelf;
    }

    [Fact]
    public void Job04_HomeScreen_CountersAndTaps()
    {
        Assert.True(Play.ToHome());
        var coin = Top<CoinInfo>("CoinInfo");
        var gem = Top<GemInfo>("GemInfo");

        // The counters follow the saved balances.
        PrefData.UpdateCoin(250);
        PrefData.UpdateGem(7);
        Assert.Equal("250", Text(coin));
        Assert.Equal("7", Text(gem));

        // Coin tap opens the shop on the coin tab; gem tap switches the open shop to gems.
        coin.GetComponent<ButtonBase>().onClick.Invoke();
        Assert.True(Menu.Instance.ShopPanel.gameObject.activeSelf);
        Assert.True(TabShown(ShopPanel.Tab.Coin));
        gem.GetComponent<ButtonBase>().onClick.Invoke();
        Assert.True(TabShown(ShopPanel.Tab.Gem));
        Assert.False(TabShown(ShopPanel.Tab.Coin));
        Menu.Instance.ShopPanel.Hide();

        // A spell counter's tap opens the material bag; with the bag open, it switches to that spell's tab.
        Top<SpellInfo>("SpellInfoHero").GetComponent<ButtonBase>().onClick.Invoke();
        Play.Frames(1);
        Assert.True(Menu.Instance.MaterialBagPanel.gameObject.activeSelf);
        var left = SceneBuild.Get(Menu.Instance.MaterialBagPanel.showUpPanel, "leftExtractPanel");
        Top<SpellInfo>("SpellInfoPet").GetComponent<ButtonBase>().onClick.Invoke();
        Assert.Equal(InventoryPageType.Pet, SceneBuild.Get(left, "spellsType"));
    }
}
