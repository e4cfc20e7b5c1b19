using Host;
using UnityEngine;
using Xunit;

public class Job32MusicAndSoundTests
{
    static AudioSource Bgm { get { return (AudioSource)SceneBuild.Get(SoundManager.instance, "bgmSource"); } }

    static AudioClip Clip(string field)
    {
        return ((AudioClipInfor)SceneBuild.Get(SoundManager.instance, field)).Clip;
    }

    [Fact]
    public void Job32_Music_LobbyAndIngameBgm()
    {
        Assert.True(Play.ToHome());
        // A level plays the in-game music; going home plays the lobby music.
        Global.Instance.GoGameScene(GameMode.NormalMode);
        Assert.True(Play.Until(() => Global.Instance.GameState == GameState.Playing && Bgm.isPlaying, 10));
        Assert.Same(Clip("ingameBgm"), Bgm.clip);
        GameManager.Instance.GoHome();
        Assert.True(Play.Until(() => Global.Instance.GameState == GameState.HomeUIs && Bgm.clip == Clip("lobbyBgm"), 10));
        Assert.True(Bgm.isPlaying);

        // Music switched off: it stops, stays off in the next level, and the choice is saved.
        SoundManager.instance.SetBgmStatus(false);
        Assert.False(Bgm.isPlaying);
        Global.Instance.GoGameScene(GameMode.NormalMode);
        Assert.True(Play.Until(() => Global.Instance.GameState == GameState.Playing, 10));
        Play.Seconds(1);
        Assert.False(Bgm.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("BackgroundMusicEnable", 1));

        // Switched on again: the music resumes at the saved volume.
        SoundManager.instance.SetBGMVolume(0.4f);
        SoundManager.instance.SetBgmStatus(true);
        Assert.True(Bgm.isPlaying);
        Assert.Equal(0.4f, Bgm.volume);
    }

    [Fact]
    public void Job32_Sound_SettingsSurviveARestart()
    {
        Assert.True(Play.ToHome());
        SoundManager.instance.SetSeStatus(false);
        SoundManager.instance.SetSEVolume(0.3f);
        SoundManager.instance.SetBgmStatus(false);
        // A new sound manager (the next launch) reads the saved choices.
        var next = new GameObject("SoundManager").AddComponent<SoundManager>();
        Assert.False(next.SoundEffectEnable);
        Assert.False(next.BackgroundMusicEnable);
        Assert.Equal(0.3f, next.SoundEffectVolume);
    }
}
