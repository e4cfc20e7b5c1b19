using System.Linq;
using Host;
using Sydelio.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Hits;

public class Job12LevelEndTests
{
    static PlayerController EnterLevel(int gems)
    {
        Levels.ToHome();
        PrefData.UpdateGem(gems - PrefData.CurrentGem);
        Levels.Start(1);
        return PlayerController.Instance;
    }

    static T Panel<T>(string field) where T : MonoFrame { return (T)SceneBuild.Get(MenuEndGame.Instance, field); }

    static Button Button(object owner, string field) { return (Button)SceneBuild.Get(owner, field); }

    // The hero stands beside the bat (walking up to it first) until its touches have taken all HP;
    // the game-over flow runs after the death animation.
    static void Die(PlayerController player)
    {
        Levels.WalkTo(Object.FindObjectOfType<Enemy2>());
        Assert.True(Play.Until(() => player.CurrentHP <= 0, 30));
        Play.Seconds(2);
    }

    [Fact]
    public void Job12_LevelEnd()
    {
        var player = EnterLevel(0);

        // The pause button: the pause panel, time stopped; resume: the tap-to-continue panel, then play again.
        GameManager.Instance.ButtonController.ButtonPause.onClick.Invoke();
        Play.Frames(1);
        var pause = Panel<GamePausePanel>("GamePausePanel");
        Assert.True(pause.gameObject.activeInHierarchy);
        Assert.Equal(GameState.Pausing, Global.Instance.GameState);
        Assert.Equal(0f, Time.timeScale);
        Button(pause, "btnResume").onClick.Invoke();
        Assert.True(Panel<GameResumePanel>("GameResumePanel").gameObject.activeInHierarchy);
        Play.Frames(1);
        Button(MenuEndGame.Instance, "background").onClick.Invoke();
        Assert.Equal(GameState.Playing, Global.Instance.GameState);
        Assert.Equal(1f, Time.timeScale);

        // A coin picked up, then the finish gate: the win panel with the coin, saved; level 2 unlocked.
        DropItemSystem.Instance.SpawnCoin(player.transform.position, 1);
        var coin = DropItemSystem.Instance.GetComponentInChildren<CoinItem>();
        Send(coin, "OnCollisionEnter2D", new Collision2D { collider = new GameObject { layer = LayerMask.NameToLayer("Ground") }.AddComponent<BoxCollider2D>() });
        Send(player, "OnTriggerStay2D", coin.GetComponent<Collider2D>());
        Send(player, "OnTriggerEnter2D", Object.FindObjectsOfType<LevelGate>().First(g => g.Type == GateType.Finish).GetComponent<Collider2D>());
        Play.Seconds(1);
        var win = MenuEndGame.Instance.GameWinPanel;
        Assert.True(win.gameObject.activeInHierarchy);
        Assert.Equal("1", ((TMPro.TMP_Text)SceneBuild.Get(win, "txtCoin")).text);
        Assert.Equal(1, PrefData.CurrentCoin);
        Assert.Equal(2, PrefData.UnlockedLevel);
        Assert.Equal(GameState.WinGame, Global.Instance.GameState);
    }

    [Fact]
    public void Job12_ReviveWithGemsThenGameOver()
    {
        var player = EnterLevel(5);

        // First death: the revive offer; 5 gems pay for it and the hero is back with full HP.
        Die(player);
        var revive = Panel<GameRevivePanel>("GameRevivePanel");
        Assert.True(revive.gameObject.activeInHierarchy);
        var gem = Button(revive, "btnGem");
        Assert.True(gem.interactable);
        gem.onClick.Invoke();
        Assert.Equal(0, PrefData.CurrentGem);
        Assert.Equal(GameState.Playing, Global.Instance.GameState);
        Assert.Equal(player._playerInfo.GetMaxHP1(), player.CurrentHP);

        // Second death with fewer than 15 gems: no offer, the game-over panel.
        Die(player);
        Assert.False(revive.gameObject.activeInHierarchy);
        Assert.True(Panel<GameOverPanel>("GameOverPanel").gameObject.activeInHierarchy);
    }

    [Fact]
    public void Job12_ReviveByVideoWithoutGems()
    {
        // Left beside the bat, the hero loses HP and dies: the revive offer.
        var player = EnterLevel(0);
        Die(player);
        var revive = Panel<GameRevivePanel>("GameRevivePanel");
        Assert.True(revive.gameObject.activeInHierarchy);

        // Not enough gems: the gem button can't be tapped; the video revives for free, where the hero fell.
        Assert.False(Button(revive, "btnGem").interactable);
        Button(revive, "btnVideoAds").onClick.Invoke();
        Assert.False(revive.gameObject.activeInHierarchy);
        Assert.Equal(GameState.Playing, Global.Instance.GameState);
        Assert.Equal(player._playerInfo.GetMaxHP1(), player.CurrentHP);
        Assert.Equal(0, PrefData.CurrentGem);
    }
}
