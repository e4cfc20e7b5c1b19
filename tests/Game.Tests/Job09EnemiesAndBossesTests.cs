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
        Assert.True(Play.ToHome());
        Random.InitState(9);
        Global.Instance.GoGameScene();
        Assert.True(Play.Until(() => !GameManager.Instance.IsUIBusy, 5));
    }

    [Fact]
    public void Job09_EnemiesAndBosses()
    {
        EnterLevel();
        var killed = new List<object>();
        EventDispatcher.AddListener(EventID.MONSTER_KILLED, (object e) => killed.Add(e));

        // Sword hits wear the slime down until it dies; its death is dispatched once and counted.
        var slime = Object.FindObjectOfType<Enemy1>();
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

        // A boss: its name on the boss HP bar, and the bar shrinks with its HP.
        var boss = Maps.Boss(typeof(E41Hallo), EnemyTypeID.E41, GameManager.Instance.CurrentMapManager.transform);
        Play.Frames(2);
        boss.DoPrepare(0);
        var bar = MenuEndGame.Instance.IngamePanel.BossHPBar;
        Assert.Equal(boss.info.Name, ((TMPro.TMP_Text)SceneBuild.Get(bar, "_textName")).text);
        Send(boss, "OnTriggerEnter2D", sword);
        Play.Seconds(1);
        var width = ((UnityEngine.UI.Image)SceneBuild.Get(bar, "_currentImage")).rectTransform.sizeDelta.x;
        Assert.Equal(400f * boss._currentHp / boss.info.CurrentMode.Hp, width, 1);
        Assert.InRange(boss.GetHPPercent, 1, 99);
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
