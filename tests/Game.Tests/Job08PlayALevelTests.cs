using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Hits;

public class Job08PlayALevelTests
{
    static Collider2D Thing(string tag)
    {
        var go = new GameObject(tag);
        go.tag = tag;
        return go.AddComponent<BoxCollider2D>();
    }

    // The home screen, then level 1-1 from the map.
    static PlayerController EnterLevel()
    {
        Levels.ToHome();
        Levels.Start(1);
        return PlayerController.Instance;
    }

    static string HPText(PlayerController player) { return player._hpBar.hpText.text; }

    [Fact]
    public void Job08_PlayALevel()
    {
        var player = EnterLevel();
        var buttons = GameManager.Instance.ButtonController;
        Assert.Equal(GameState.Playing, Global.Instance.GameState);
        Assert.Equal("level1-1", GameManager.Instance.GetCurrentLevelName());
        Assert.NotNull(Object.FindObjectOfType<Enemy1>());
        Assert.Equal(GameManager.Instance.MapData.StartPoint, player.transform.position);

        // The ground under the start point lets the hero jump: up at the jump speed, counted.
        buttons.OnButtonJumpClicked();
        Assert.Equal(1, GameStats.instance.playerJumpTimes);
        Assert.Equal(18f, player.PlayerRigidbody.velocity.y);
        Play.Frames(1);

        // Hold right for half a second: the hero runs right; the attack button starts its cooldown.
        float x = player.transform.position.x;
        buttons.OnButtonRightClicked();
        Play.Seconds(0.5f);
        buttons.OnButtonRightUp();
        Assert.True(player.transform.position.x > x + 1f);
        buttons.OnButtonAttack1Clicked();
        Assert.True(buttons.IsSlot1CoolDown());

        // A trap takes 20 HP off the bar; an HP potion (30) heals it back up to the maximum.
        string full = HPText(player);
        var trap = Thing("Trap");
        Send(player, "OnCollisionEnter2D", new Collision2D { collider = trap });
        Play.Seconds(2);
        Assert.Equal((int.Parse(full) - 20).ToString(), HPText(player));
        DropItemSystem.Instance.DropHPPotion(player.transform.position);
        var potion = Object.FindObjectOfType<HPItem>();
        Send(player, "OnTriggerEnter2D", potion.GetComponent<Collider2D>());
        Assert.Equal(full, HPText(player));

        // The finish gate: it closes behind the hero and the win panel shows.
        var gate = Object.FindObjectsOfType<LevelGate>().First(g => g.Type == GateType.Finish);
        Send(player, "OnTriggerEnter2D", gate.GetComponent<Collider2D>());
        Play.Seconds(1);
        Assert.False(gate.gameObject.activeSelf);
        Assert.True(MenuEndGame.Instance.GameWinPanel.gameObject.activeInHierarchy);
    }

    // In the air a second tap is the one air jump; a third does nothing.
    [Fact]
    public void Job08_AirJump()
    {
        EnterLevel();
        var buttons = GameManager.Instance.ButtonController;
        buttons.OnButtonJumpClicked();
        Play.Frames(1);
        buttons.OnButtonJumpClicked();
        buttons.OnButtonJumpClicked();
        Assert.Equal(2, GameStats.instance.playerJumpTimes);
        Assert.Equal(1, GameStats.instance.playerAirJumpTimes);
    }

    [Fact]
    public void Job08_LockedControlsAndImmortalHero()
    {
        var player = EnterLevel();
        var buttons = GameManager.Instance.ButtonController;

        // While the controls are locked a press does nothing.
        player.LockControl(5f);
        float x = player.transform.position.x;
        buttons.OnButtonRightClicked();
        Play.Seconds(0.5f);
        buttons.OnButtonRightUp();
        Assert.Equal(x, player.transform.position.x);

        // An immortal hero takes no trap damage.
        string full = HPText(player);
        player.SetImmortal(true);
        Send(player, "OnCollisionEnter2D", new Collision2D { collider = Thing("Trap") });
        Play.Seconds(2);
        Assert.Equal(full, HPText(player));
    }

    static void Tap()
    {
        Input.Press(KeyCode.Mouse0);
        Play.Frames(1);
    }

    // Zone 1's special map holds the story checkpoints: each shows its dialog, taps go through its
    // lines and close it, and the last dialog's end finishes the map.
    [Fact]
    public void Job08_StoryDialog()
    {
        Play.Boot();
        PrefData.UnlockedLevel = 3;
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady() && Play.TapToPlay());
        var special = ((StoryMapSpecialItem[])SceneBuild.Get(Menu.Instance.MapSelection, "specialMapItems"))[0];
        ((UnityEngine.UI.Button)SceneBuild.Get(special, "mainButton")).onClick.Invoke();
        Play.Frames(1);
        ((ButtonBase)SceneBuild.Get(SceneBuild.Get(Menu.Instance, "EquipmentPanel"), "btnStartBattle")).onClick.Invoke();
        Assert.True(Play.Until(() => !GameManager.Instance.IsUIBusy, 5));
        Assert.Equal("level_story_1", GameManager.Instance.GetCurrentLevelName());
        var player = PlayerController.Instance;
        var map = GameManager.Instance.CurrentMapManager.transform;

        Send(player, "OnTriggerEnter2D", map.Find("1").GetComponent<Collider2D>());
        var dialog = Object.FindObjectOfType<CanvasBossAppear>();
        var line = (TMPro.TMP_Text)SceneBuild.Get(dialog, "txtLine");
        Assert.Equal("Who is shaking the trees?", line.text);
        Assert.Equal(0f, Time.timeScale);
        Tap();
        Assert.Equal("Show yourself!", line.text);
        Tap();
        Assert.Equal("I am the Old Root.", line.text);
        for (int i = 0; i < 3; i++) Tap();
        Assert.False(dialog.gameObject.activeSelf);
        Assert.False(MenuEndGame.Instance.GameWinPanel.gameObject.activeInHierarchy);

        Send(player, "OnTriggerEnter2D", map.Find("2").GetComponent<Collider2D>());
        Assert.Equal("Your slimes are gone.", line.text);
        for (int i = 0; i < 4; i++) Tap();
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Play.Seconds(1);
        Assert.True(MenuEndGame.Instance.GameWinPanel.gameObject.activeInHierarchy);
    }
}
