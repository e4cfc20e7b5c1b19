/*
 * Drives the settings' debug panel end to end. A developer gift code reveals the panel's button,
 * then one test sets its dropdowns and input fields and clicks its buttons directly. It checks the
 * saved currencies, owned materials, unlocked swords with their achievement count, and the
 * daily-reward reset. Part reads a named field off the panel, and Tap clicks a named button
 * through it.
 */
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Job34DebugPanelTests
{
    static T Part<T>(UtilitiesPanel panel, string field)
    {
        return (T)SceneBuild.Get(panel, field);
    }

    static void Tap(UtilitiesPanel panel, string button)
    {
        Part<Button>(panel, button).onClick.Invoke();
    }

    // The settings' debug button, hidden until the gift-code server answers the developer code
    // (status 2).
    static UtilitiesPanel OpenDebugPanel()
    {
        // Form goes home and opens the settings' gift-code tab, so the debug button read next
        // belongs to that same settings panel.
        var form = Job27GiftCodeTests.Form();
        var btnDebug = (ButtonBase)SceneBuild.Get(Menu.Instance.SettingPanel, "btnDebug");
        Assert.False(btnDebug.gameObject.activeSelf);
        Job27GiftCodeTests.Send(form, "DEV2026");
        // The server's answer is not immediate, so the test polls for up to 5 seconds instead of
        // checking at once.
        Assert.True(Play.Until(() => btnDebug.gameObject.activeSelf, 5f));
        btnDebug.onClick.Invoke();
        Play.Frames(1);
        return Object.FindObjectOfType<UtilitiesPanel>();
    }

    [Fact]
    public void Job34_DebugPanel_CurrencyMaterialsUnlockDailyReset()
    {
        var panel = OpenDebugPanel();
        Assert.NotNull(panel);

        // Currencies: add 300 gems, remove 100; a negative amount changes nothing.
        Part<Dropdown>(panel, "dropdownCurrency").value = 2;
        Part<InputField>(panel, "inputCurrencyValue").text = "300";
        Tap(panel, "btnAddCurrency");
        Part<InputField>(panel, "inputCurrencyValue").text = "100";
        Tap(panel, "btnRemoveCurrency");
        Part<InputField>(panel, "inputCurrencyValue").text = "-50";
        Tap(panel, "btnAddCurrency");
        // 300 added, then 100 removed, with the -50 add ignored, leaves 200; coins staying 0 shows
        // dropdown index 2 picked gems.
        Assert.Equal(200, PrefData.CurrentGem);
        Assert.Equal(0, PrefData.CurrentCoin);

        // Materials: every material, 5 each.
        Part<InputField>(panel, "inputNumberMat").text = "5";
        Tap(panel, "BtnAddAll");
        var first = DataManager.instance.MaterialBaseData.Datas[0];
        // Only the first material is checked, as a sample of the add-all.
        Assert.Equal(5, DataManager.instance.OwnedMaterials.items.Find(m => m.Id == first.Id).Count);

        // Unlock all swords.
        Part<Dropdown>(panel, "dropdownUnlock").value = 2;
        Tap(panel, "btnApplyUnlock");
        foreach (var w in DataManager.instance.UserWeaponData.Datas) Assert.True(DataManager.instance.IsOwnedWeapon(w.n_Id));
        // The sword achievement counts the last sword added too.
        var swords = DataManager.instance.AchievementData.lsAchievementInfor.Find(a => a.type == Sydelio.SwordMan.UI.AchievementType.Swords);
        Assert.Equal(DataManager.instance.GetTotalWeaponOwned(), swords.progress);

        // Reset daily login: the reward panel opens on day 1 again.
        PrefData.DailyRewardChecked = 3;
        // Day 3 checked today gives the reset something to undo; HideAll then closes the menus, so
        // an open reward panel afterwards comes from the reset.
        PrefData.DailyRewardCheckinDate = System.DateTime.Now;
        Menu.Instance.HideAll();
        Part<Dropdown>(panel, "dropdownDataOption").value = 3;
        Tap(panel, "btnApplyData");
        Assert.Equal(0, PrefData.DailyRewardChecked);
        Assert.True(Menu.Instance.DailyRewardPanel.gameObject.activeSelf);
    }
}
