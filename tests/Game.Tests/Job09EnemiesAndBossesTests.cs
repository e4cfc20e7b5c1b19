using System.Collections.Generic;
using Host;
using Sydelio.Common;
using UnityEngine;
using Xunit;
using static Hits;

public class Job09EnemiesAndBossesTests
{
    static void EnterLevel()
    {
        Levels.ToHome();
        Random.InitState(9);
        Levels.Start(1);
    }

    [Fact]
    public void Job09_EnemiesAndBosses()
    {
        EnterLevel();
        var killed = new List<object>();
        EventDispatcher.AddListener(EventID.MONSTER_KILLED, (object e) => killed.Add(e));

        // The hero walks up to the slime: standing beside it, its touch takes the slime's damage off the hero.
        var slime = Object.FindObjectOfType<Enemy1>();
        var player = PlayerController.Instance;
        Levels.WalkTo(slime);
        Assert.True(Play.Until(() => player.CurrentHP < player._playerInfo.GetMaxHP1(), 1));
        Assert.Equal(player._playerInfo.GetMaxHP1() - slime.enemyInfo.CurrentMode.Damage, player.CurrentHP);

        // Sword hits wear the slime down until it dies; its death is dispatched once and counted.
        var sword = Sword();
        Send(slime, "OnTriggerEnter2D", sword);
        Assert.InRange(slime.GetHPPercent(), 1f, 99f);
        for (int i = 0; i < 10 && !slime.IsDead(); i++)
        {
            Play.Seconds(1);
            Send(slime, "OnTriggerEnter2D", sword);
        }
        Assert.True(slime.IsDead());
        Send(slime, "OnTriggerEnter2D", sword);
        Assert.Equal(new object[] { slime }, killed);
        Assert.Contains(GameStats.instance.GetEnemyStat(), s => s.id == "E1" && s.count == 1);
    }

    // A returning player who has reached a level of zone 1: its node on the map screen, then the
    // pre-battle start. The map's boss (under "Boss") once the map is loaded.
    internal static Boss PlayLevel(int level)
    {
        Levels.Home(level);
        Levels.Start(level);
        return GameManager.Instance.MapData.Boss.GetComponent<Boss>();
    }

    // Hits with the sword until the boss dies (it takes them only while it can be hit).
    internal static void KillBoss(Boss boss)
    {
        var sword = Sword();
        for (int i = 0; i < 500 && !boss.IsDead; i++)
        {
            Send(boss, "OnTriggerEnter2D", sword);
            Play.Frames(3);
        }
        Assert.True(boss.IsDead);
    }

    [Fact]
    public void Job09_BossLevel_AppearsFightsAndOpensTheGate()
    {
        var boss = PlayLevel(10);
        Assert.IsType<BossE0>(boss);
        var gate = GameManager.Instance.CurrentMapManager.transform.Find("FinishGate").gameObject;

        // Once the loading screen is gone, the boss's appearance: its name on the boss canvas; then it
        // enters and the gate is hidden.
        var canvas = Object.FindObjectOfType<CanvasBossAppear>();
        Assert.True(Play.Until(() => canvas.isBoss && canvas.gameObject.activeSelf, 5));
        Assert.False(CanvasLoading.Instance.gameObject.activeSelf);
        Assert.Equal("Old Root", ((TMPro.TMP_Text)SceneBuild.Get(canvas, "txtLine")).text);
        Assert.False(gate.activeSelf);
        Play.Seconds(8);
        Assert.False(canvas.gameObject.activeSelf);

        // The hero walks up to it: standing beside it, the boss's touch hurts the hero. The boss HP bar
        // shows its name and falls with a hit.
        var player = PlayerController.Instance;
        Levels.WalkTo(boss);
        float hp = player.CurrentHP;
        Assert.True(Play.Until(() => player.CurrentHP < hp, 5));
        Assert.Equal(hp - boss.info.CurrentMode.Damage, player.CurrentHP);
        var bar = MenuEndGame.Instance.IngamePanel.BossHPBar;
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(boss.info.Name, ((TMPro.TMP_Text)SceneBuild.Get(bar, "_textName")).text);
        Assert.True(Play.Until(() => boss.State == BossState.IDLE, 10));
        Send(boss, "OnTriggerEnter2D", Sword());
        Play.Seconds(1);
        var width = ((UnityEngine.UI.Image)SceneBuild.Get(bar, "_currentImage")).rectTransform.sizeDelta.x;
        Assert.Equal(400f * boss._currentHp / boss.info.CurrentMode.Hp, width, 1);
        Assert.InRange(boss.GetHPPercent, 1, 99);

        // Its death opens the gate and drops its coins.
        KillBoss(boss);
        Play.Seconds(2);
        Assert.True(gate.activeSelf);
        Assert.NotEmpty(DropItemSystem.Instance.GetComponentsInChildren<CoinItem>());
    }

    [Fact]
    public void Job09_FreezeAndBurnDebuffs()
    {
        EnterLevel();
        var slime = Object.FindObjectOfType<Enemy1>();
        Play.Frames(2);

        // Frozen: the enemy stops (its Update is off) and deals no damage; it thaws when the time is up.
        slime.TakeDebuff(new BuffDebuffInfor(BuffDebuffType.FREEZE, default, 0, 0, 1f));
        Play.Frames(2);
        Assert.True(slime.IsFreezed);
        Assert.False(slime.enabled);
        Play.Seconds(2);
        Assert.False(slime.IsFreezed);

        // Burning takes HP off over time.
        slime.TakeDebuff(new BuffDebuffInfor(BuffDebuffType.BURN, default, 5, 0.5f, 2f));
        Play.Seconds(3);
        Assert.True(slime.GetHPPercent() < 100f);
    }
}
