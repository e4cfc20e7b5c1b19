using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Job32MusicAndSoundTests
{
    static AudioSource Bgm { get { return (AudioSource)SceneBuild.Get(SoundManager.instance, "bgmSource"); } }

    static T Part<T>(SettingPanel panel, string field) { return (T)SceneBuild.Get(panel, field); }

    // The home menu's settings, open (its Start wires the controls).
    static SettingPanel HomeSettings()
    {
        Levels.Tap("SettingButton");
        Play.Frames(1);
        return Menu.Instance.SettingPanel;
    }

    // The level's pause button; its panel.
    static GamePausePanel Pause()
    {
        GameManager.Instance.ButtonController.ButtonPause.onClick.Invoke();
        Play.Frames(1);
        return (GamePausePanel)SceneBuild.Get(MenuEndGame.Instance, "GamePausePanel");
    }

    static AudioClip Clip(string field)
    {
        return ((AudioClipInfor)SceneBuild.Get(SoundManager.instance, field)).Clip;
    }

    [Fact]
    public void Job32_Music_LobbyAndIngameBgm()
    {
        Levels.ToHome();
        // The lobby music plays from the first home screen; a level plays the in-game music;
        // going home plays the lobby music.
        Assert.True(Bgm.isPlaying);
        Assert.Same(Clip("lobbyBgm"), Bgm.clip);
        Levels.Start(1);
        Assert.True(Play.Until(() => Bgm.isPlaying, 10));
        Assert.Same(Clip("ingameBgm"), Bgm.clip);
        Levels.Leave();
        Assert.True(Play.Until(() => Bgm.clip == Clip("lobbyBgm"), 10));
        Assert.True(Bgm.isPlaying);

        // Music switched off in the settings: it stops, stays off in the next level, and the choice is saved.
        Part<Toggle>(HomeSettings(), "toggleMusic").isOn = false;
        Assert.False(Bgm.isPlaying);
        Levels.Start(1);
        Play.Seconds(1);
        Assert.False(Bgm.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("BackgroundMusicEnable", 1));

        // Switched on again from the pause menu's settings: the level's music plays at the chosen
        // volume.
        var pause = Pause();
        ((ButtonBase)SceneBuild.Get(pause, "btnSetting")).onClick.Invoke();
        Play.Frames(1);
        var ingame = (SettingPanel)SceneBuild.Get(pause, "settingIngamePanel");
        Part<Slider>(ingame, "sliderMusic").value = 0.4f;
        Part<Toggle>(ingame, "toggleMusic").isOn = true;
        Assert.True(Bgm.isPlaying);
        Assert.Same(Clip("ingameBgm"), Bgm.clip);
        Assert.Equal(0.4f, Bgm.volume);
    }

    [Fact]
    public void Job32_Sound_SettingsSurviveARestart()
    {
        Levels.ToHome();
        var settings = HomeSettings();
        Part<Toggle>(settings, "toggleSound").isOn = false;
        Part<Slider>(settings, "sliderSound").value = 0.3f;
        Part<Toggle>(settings, "toggleMusic").isOn = false;
        // A new sound manager (the next launch) reads the saved choices.
        var next = new GameObject("SoundManager").AddComponent<SoundManager>();
        Assert.False(next.SoundEffectEnable);
        Assert.False(next.BackgroundMusicEnable);
        Assert.Equal(0.3f, next.SoundEffectVolume);
    }
}
