using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class Job22ShopAndPacksTests
{
    // Home, the packs' sale window around the server's day, then the shop (its limited-pack tab builds the cards).
    static LimitedPackItem Card(string packId)
    {
        Levels.ToHome();
        var now = DataManager.instance.ServerSetting.Time.ToDateTime();
        foreach (var pack in DataManager.instance.ShopPackData.limitedPacks)
        {
            pack.openTime = now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
            pack.endTime = now.AddDays(5).ToString("yyyy-MM-dd HH:mm:ss");
        }
        Levels.Tap("ShopButton");
        Play.Frames(1);
        var tab = Object.FindObjectOfType<LimitedPackTab>();
        return tab.GetComponentsInChildren<LimitedPackItem>().First(i => ((LimitedPackInfo)SceneBuild.Get(i, "info")).packID == packId);
    }

    static ButtonBase Buy(LimitedPackItem card) { return (ButtonBase)SceneBuild.Get(card, "btnBuy"); }
    static string Notice() { return NotificationText.Instance.Text.text; }
    static int Mat(string id) { return DataManager.instance.OwnedMaterials.GetNoOfItem(id); }

    [Fact]
    public void Job22_ShopAndPacks()
    {
        // The gem pack: 200 gems for 30 of m3-2, once (non-consumable).
        var card = Card("limited_pack_2");
        PrefData.UpdateGem(250);
        int mats = Mat("m3-2");
        Buy(card).onClick.Invoke();
        Play.Frames(1);
        Assert.Equal(50, PrefData.CurrentGem);
        Assert.Equal(mats + 30, Mat("m3-2"));
        Assert.True(PrefData.IsOwnedPack("limited_pack_2"));
        Assert.Equal("Buy Forest Materials Successfully", Notice());
        Assert.False(Buy(card).interactable);
    }

    // Not enough gems: the prompt, nothing spent or granted; Yes opens the shop's gem tab.
    [Fact]
    public void Job22_GemPackNotEnoughGems()
    {
        var card = Card("limited_pack_2");
        PrefData.UpdateGem(100);
        int mats = Mat("m3-2");
        Buy(card).onClick.Invoke();
        Play.Frames(1);
        var confirm = (ConfirmPopup)SceneBuild.Get(Popup.Instance, "ConfirmPopup");
        Assert.StartsWith("You don't have enough", ((TMPro.TMP_Text)SceneBuild.Get(confirm, "contentText")).text);
        ((ButtonBase)SceneBuild.Get(confirm, "yesBtn")).onClick.Invoke();
        Play.Frames(1);
        Assert.Equal(100, PrefData.CurrentGem);
        Assert.Equal(mats, Mat("m3-2"));
        Assert.False(PrefData.IsOwnedPack("limited_pack_2"));
        Assert.Equal(new[] { "gem_pack_1", "gem_pack_2" }, Offers(ShopPanel.Tab.Gem));
    }

    // The shown tab's coin or gem tiles, by offer id.
    static string[] Offers(ShopPanel.Tab tab)
    {
        var content = ((GameObject[])SceneBuild.Get(Menu.Instance.ShopPanel, "tabContents"))[(int)tab];
        Assert.True(content.activeSelf);
        return content.GetComponentsInChildren<ShopCoinGemItem>().Select(o => ((SMShopCoinGem)SceneBuild.Get(o, "info")).Id).ToArray();
    }

    // The coin tab's button shows one tile per coin offer; buying one answers unpaid and credits
    // nothing, a purchase the test marks paid credits its coins.
    [Fact]
    public void Job22_CoinOffers()
    {
        Levels.ToHome();
        Levels.Tap("ShopButton");
        ((ButtonBase[])SceneBuild.Get(Menu.Instance.ShopPanel, "tabButtons"))[(int)ShopPanel.Tab.Coin].onClick.Invoke();
        Assert.Equal(new[] { "coin_pack_1", "coin_pack_2" }, Offers(ShopPanel.Tab.Coin));
        int coins = PrefData.CurrentCoin;
        var tiles = Object.FindObjectsOfType<ShopCoinGemItem>();
        var buy = (ButtonBase)SceneBuild.Get(tiles[0], "btnBuy");
        buy.onClick.Invoke();
        Assert.Equal("Pucharse Failure!", Notice());
        Assert.Equal(coins, PrefData.CurrentCoin);
        StoreStandIn.MarkBought("coin_pack_1");
        buy.onClick.Invoke();
        Assert.Equal("Buy Pile of Coins Successfully", Notice());
        Assert.Equal(coins + 5000, PrefData.CurrentCoin);
        // A second product in the same run reaches the store too.
        StoreStandIn.MarkBought("coin_pack_2");
        ((ButtonBase)SceneBuild.Get(tiles[1], "btnBuy")).onClick.Invoke();
        Assert.Equal(coins + 35000, PrefData.CurrentCoin);
    }

    // A real-money pack: the store answers unpaid (failure notice, nothing granted); a purchase the
    // test marks paid grants the hero, the materials and the bonus chest.
    [Fact]
    public void Job22_RealMoneyPack()
    {
        var card = Card("limited_pack_1");
        Random.InitState(22);
        int mats = Mat("m1-3");
        Buy(card).onClick.Invoke();
        Play.Frames(1);
        Assert.Equal("Pucharse Failure!", Notice());
        Assert.Equal(mats, Mat("m1-3"));
        Assert.False(DataManager.instance.GetCharacter(2).IsOwn);
        Assert.False(PrefData.IsOwnedPack("limited_pack_1"));

        StoreStandIn.MarkBought("limited_pack_1");
        Buy(card).onClick.Invoke();
        Play.Frames(1);
        Assert.Equal("Buy Hero Starter Pack Successfully", Notice());
        Assert.Equal(mats + 20, Mat("m1-3"));
        Assert.True(DataManager.instance.GetCharacter(2).IsOwn);
        Assert.True(PrefData.IsOwnedPack("limited_pack_1"));
        Assert.NotNull(Object.FindObjectOfType<OpenChestPopup>());
    }
}
