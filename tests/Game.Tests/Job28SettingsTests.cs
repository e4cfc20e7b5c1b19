/*
 * Drives the settings panel opened from home and the copy opened from a level's pause panel,
 * reading their private fields by name through SceneBuild.Get. The first test checks the version
 * label, the hidden debug button, that music and sound changes reach SoundManager and PlayerPrefs,
 * that the two link buttons open two URLs, and that rate shows RatePopup. The second checks that
 * the in-game copy disables the gift-code tab and rate, and hides debug.
 */
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Job28SettingsTests
{
    /// <summary>
    /// Reads a named field from the given panel, or from the home menu's panel when none is passed;
    /// the cast throws if the field holds another type.
    /// </summary>
    static T Part<T>(string field, SettingPanel panel = null)
    {
        return (T)SceneBuild.Get(panel ?? Menu.Instance.SettingPanel, field);
    }

    [Fact]
    public void Job28_Settings_SoundSavedLinksVersionDebug()
    {
        Levels.ToHome();
        Levels.Tap("SettingButton");
        Play.Frames(1);
        var panel = Menu.Instance.SettingPanel;
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("version: " + Application.version, Part<TMPro.TMP_Text>("txtVersion").text);
        Assert.False(Part<ButtonBase>("btnDebug").gameObject.activeSelf);

        // Music off, sound volume down: the sound manager follows and the choice is saved.
        Assert.True(Part<Toggle>("toggleMusic").isOn);
        // Setting isOn and value from code raises their change events, which is what carries the
        // choice on to the sound manager and PlayerPrefs.
        Part<Toggle>("toggleMusic").isOn = false;
        Part<Slider>("sliderSound").value = 0.25f;
        Assert.False(SoundManager.instance.BackgroundMusicEnable);
        // The defaults of 1 and 1f make these fail if nothing was written under the keys.
        Assert.Equal(0, PlayerPrefs.GetInt("BackgroundMusicEnable", 1));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundEffectVolume", 1f));

        // Community links open in the browser.
        Part<ButtonBase>("btnDiscord").onClick.Invoke();
        Part<ButtonBase>("btnWiki").onClick.Invoke();
        Assert.Equal(2, Application.openedUrls.Count);

        // Rate opens the rate popup.
        Part<ButtonBase>("btnRate").onClick.Invoke();
        Play.Frames(1);
        Assert.IsType<RatePopup>(Popup.Instance.CurrentFrame);
    }

    // The settings opened from a level's pause panel leave out the gift codes, rating and debug.
    [Fact]
    public void Job28_Settings_InGameHidesHomeOnlyButtons()
    {
        Levels.ToHome();
        Levels.Start(1);
        GameManager.Instance.ButtonController.ButtonPause.onClick.Invoke();
        Play.Frames(1);
        var pause = SceneBuild.Get(MenuEndGame.Instance, "GamePausePanel");
        ((ButtonBase)SceneBuild.Get(pause, "btnSetting")).onClick.Invoke();
        var ingame = (SettingPanel)SceneBuild.Get(pause, "settingIngamePanel");
        Assert.True(ingame.gameObject.activeInHierarchy);
        // Passing the in-game panel makes Part read its fields instead of the home menu's panel.
        Assert.False(Part<ButtonBase>("btnTab2", ingame).interactable);
        Assert.False(Part<ButtonBase>("btnRate", ingame).interactable);
        Assert.False(Part<ButtonBase>("btnDebug", ingame).gameObject.activeSelf);
    }
}
