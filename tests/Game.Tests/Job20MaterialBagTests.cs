/*
 * Exercises the material bag through its UI: each test opens it from the sword spell counter,
 * picks a material, sets the detail slider and presses sell or extract, then checks the coins,
 * spells and units left. OpenBag returns the shown panel that Take and Extract work on. Take must
 * run with btnExtract before Extract, which only confirms on the left extract panel. Seeds fix the
 * random draws so the asserted ranges hold.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class Job20MaterialBagTests
{
    // m1-1 Slime Jelly: type B (10 sword spells a unit, 6 coins a spell), sells at 10 coins.
    static string Notice { get { return NotificationText.Instance.Text.text; } }

    /// <summary>
    /// Used both in asserts and by Take, where it turns a quantity into a slider fraction.
    /// </summary>
    static int Count(string id) { return DataManager.instance.GetOwnedMaterialCount(id); }

    static SpellInfo SwordCounter
    {
        // First throws if no SpellInfo named SpellInfoSword exists, so the home screen must be
        // loaded before this is read.
        get { return Object.FindObjectsOfType<SpellInfo>().First(s => s.name == "SpellInfoSword"); }
    }

    // The sword spell counter tapped: the bag opens on the sword tab.
    static MaterialShowUpPanel OpenBag()
    {
        SwordCounter.GetComponent<ButtonBase>().onClick.Invoke();
        Play.Frames(2);
        return Menu.Instance.MaterialBagPanel.showUpPanel;
    }

    // The material tapped in the bag, the slider moved to quantity, and the detail's button.
    static void Take(MaterialShowUpPanel bag, string id, int quantity, string button)
    {
        var item = bag.GetMaterialButtonTutorial(id).GetComponent<MaterialBagItem>();
        ((UnityEngine.UI.Button)SceneBuild.Get(item, "mainButton")).onClick.Invoke();
        // The slider is set to a fraction of the units owned at that moment: 2 of 14 gives 2/14,
        // and later 10 of the remaining 12 gives 10/12.
        var detail = bag.detailMaterialPanel;
        ((UnityEngine.UI.Slider)SceneBuild.Get(detail, "slider")).value = quantity / (float)Count(id);
        ((ButtonBase)SceneBuild.Get(detail, button)).onClick.Invoke();
    }

    static void Extract(MaterialShowUpPanel bag)
    {
        // Only confirms; the quantity comes from an earlier Take with btnExtract.
        var left = (MaterialLeftExtractPanel)SceneBuild.Get(bag, "leftExtractPanel");
        ((ButtonBase)SceneBuild.Get(left, "btnExtract")).onClick.Invoke();
    }

    [Fact]
    public void Job20_MaterialBag()
    {
        Levels.ToHome();
        Random.InitState(3);
        DataManager.instance.OwnedMaterials.AddItem("m1-1", 14);
        // UpdateCoin adds a delta, so subtracting the current total leaves exactly 600.
        PrefData.UpdateCoin(600 - PrefData.CurrentCoin);
        var bag = OpenBag();
        Assert.True(Menu.Instance.MaterialBagPanel.gameObject.activeInHierarchy);

        // Sell 2: 20 coins.
        Take(bag, "m1-1", 2, "btnSell");
        // 2 units at 10 coins each: 600 + 20 = 620.
        Assert.Equal(620, PrefData.CurrentCoin);
        Assert.Equal(12, Count("m1-1"));

        // Extract 10 into sword spells: 600 coins (a little back), about 100 spells.
        Take(bag, "m1-1", 10, "btnExtract");
        Extract(bag);
        Assert.Equal(2, Count("m1-1"));
        // 620 minus the 600 the extraction costs leaves 20; the random refund can lift that to at
        // most 50.
        Assert.InRange(PrefData.CurrentCoin, 20, 50);
        Assert.InRange(PrefData.CurrentSpellsSword, 95, 111);
        var left = (MaterialLeftExtractPanel)SceneBuild.Get(bag, "leftExtractPanel");
        ((ButtonBase)SceneBuild.Get(left, "btnSuccessOK")).onClick.Invoke();
        Play.Seconds(1);
        var counter = (TMPro.TMP_Text)SceneBuild.Get(SwordCounter, "txtValue");
        // After OK and a second of play, the counter's text must show the saved spell total.
        Assert.Equal(PrefData.CurrentSpellsSword.ToString(), counter.text);
    }

    // Seed 28 draws a refund under one coin: none is given back, its row is hidden, and the extraction finishes.
    [Fact]
    public void Job20_MaterialBag_RefundUnderOneCoin()
    {
        Levels.ToHome();
        Random.InitState(28);
        DataManager.instance.OwnedMaterials.AddItem("m1-1", 10);
        PrefData.UpdateCoin(600 - PrefData.CurrentCoin);
        var bag = OpenBag();
        Take(bag, "m1-1", 10, "btnExtract");
        Extract(bag);
        Assert.Equal(0, Count("m1-1"));
        // With no refund given, 600 - 600 leaves 0.
        Assert.Equal(0, PrefData.CurrentCoin);
        Assert.InRange(PrefData.CurrentSpellsSword, 95, 111);
        var left = (MaterialLeftExtractPanel)SceneBuild.Get(bag, "leftExtractPanel");
        Assert.False(((RectTransform)SceneBuild.Get(left, "coinRefundRect")).gameObject.activeSelf);
        ((ButtonBase)SceneBuild.Get(left, "btnSuccessOK")).onClick.Invoke();
        Assert.False(((RectTransform)SceneBuild.Get(left, "refundPanel")).gameObject.activeSelf);
    }

    [Fact]
    public void Job20_MaterialBag_TooFewUnitsOrCoins()
    {
        Levels.ToHome();
        DataManager.instance.OwnedMaterials.AddItem("m1-1", 10);
        PrefData.UpdateCoin(599 - PrefData.CurrentCoin);
        var bag = OpenBag();
        Take(bag, "m1-1", 9, "btnExtract");
        Extract(bag);
        // 9 units are under the 10-unit minimum, so nothing is spent.
        Assert.Equal("You need at least of 10 units to extract", Notice);
        Take(bag, "m1-1", 1, "btnExtract");
        Extract(bag);
        Assert.Equal("YOU HAVEN'T GOT ENOUGH COINS!", Notice);
        // Neither refusal spends anything: coins, spells and the 10 units stay as they were.
        Assert.Equal(599, PrefData.CurrentCoin);
        Assert.Equal(0, PrefData.CurrentSpellsSword);
        Assert.Equal(10, Count("m1-1"));
    }

    // The field edited after the slider (10 becomes 1 when its last digit is deleted): the sale takes 1.
    [Fact]
    public void Job20_MaterialBag_QuantityEditedDown()
    {
        Levels.ToHome();
        DataManager.instance.OwnedMaterials.AddItem("m1-1", 14);
        // Coins start at 0, so the 10 asserted below are the price of exactly one unit.
        PrefData.UpdateCoin(-PrefData.CurrentCoin);
        var bag = OpenBag();
        var item = bag.GetMaterialButtonTutorial("m1-1").GetComponent<MaterialBagItem>();
        ((UnityEngine.UI.Button)SceneBuild.Get(item, "mainButton")).onClick.Invoke();
        var detail = bag.detailMaterialPanel;
        ((UnityEngine.UI.Slider)SceneBuild.Get(detail, "slider")).value = 10 / 14f;
        ((TMPro.TMP_InputField)SceneBuild.Get(detail, "quantityInput")).text = "1";
        ((ButtonBase)SceneBuild.Get(detail, "btnSell")).onClick.Invoke();
        Assert.Equal(10, PrefData.CurrentCoin);
        // Only the typed quantity is sold: 14 - 1 = 13.
        Assert.Equal(13, Count("m1-1"));
    }
}
