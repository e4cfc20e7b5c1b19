using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Job28SettingsTests
{
    static T Part<T>(string field)
    {
        return (T)SceneBuild.Get(Menu.Instance.SettingPanel, field);
    }

    [Fact]
    public void Job28_Settings_SoundSavedLinksVersionDebug()
    {
        Assert.True(Play.ToHome());
        Menu.Instance.ShowSettingPanel();
        Play.Frames(1);
        var panel = Menu.Instance.SettingPanel;
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("version: " + Application.version, Part<TMPro.TMP_Text>("txtVersion").text);
        Assert.False(Part<ButtonBase>("btnDebug").gameObject.activeSelf);

        // Music off, sound volume down: the sound manager follows and the choice is saved.
        Assert.True(Part<Toggle>("toggleMusic").isOn);
        Part<Toggle>("toggleMusic").isOn = false;
        Part<Slider>("sliderSound").value = 0.25f;
        Assert.False(SoundManager.instance.BackgroundMusicEnable);
        Assert.Equal(0, PlayerPrefs.GetInt("BackgroundMusicEnable", 1));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundEffectVolume", 1f));

        // Community links open in the browser.
        Part<ButtonBase>("btnDiscord").onClick.Invoke();
        Part<ButtonBase>("btnWiki").onClick.Invoke();
        Assert.Equal(2, Application.openedUrls.Count);

        // The developer flag (gift-code status 2) shows the debug button.
        panel.EnableDebug(true);
        Assert.True(Part<ButtonBase>("btnDebug").gameObject.activeSelf);

        // Rate opens the rate popup.
        Part<ButtonBase>("btnRate").onClick.Invoke();
        Play.Frames(1);
        Assert.IsType<RatePopup>(Popup.Instance.CurrentFrame);
    }

    [Fact]
    public void Job28_Settings_InGameHidesHomeOnlyButtons()
    {
        Assert.True(Play.ToHome());
        Menu.Instance.SettingPanel.EnableDebug(true);
        Menu.Instance.SettingPanel.ShowIngame();
        Assert.False(Part<ButtonBase>("btnTab2").interactable);
        Assert.False(Part<ButtonBase>("btnRate").interactable);
        Assert.False(Part<ButtonBase>("btnDebug").gameObject.activeSelf);
    }
}
