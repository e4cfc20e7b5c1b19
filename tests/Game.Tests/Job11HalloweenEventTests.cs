using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Hits;

public class Job11HalloweenEventTests
{
    static T[] Drops<T>(string tag) where T : Component
    {
        return DropItemSystem.Instance.GetComponentsInChildren<T>().Where(d => d.gameObject.activeSelf && d.CompareTag(tag)).ToArray();
    }

    // Level 1-1 with the Pumpkin King placed in it (a Hallo boss: its prefab's event type set),
    // brought in as the boss canvas does, then given its last hit.
    static void KillHalloBoss(BossEventType eventType)
    {
        Assert.True(Play.ToHome());
        Random.InitState(11);
        Global.Instance.GoGameScene();
        Assert.True(Play.Until(() => !GameManager.Instance.IsUIBusy, 5));
        var boss = Maps.Boss(typeof(E41Hallo), EnemyTypeID.E41, GameManager.Instance.CurrentMapManager.transform);
        boss.bossType = eventType;
        Play.Frames(2);
        boss.DoPrepare(0);
        boss.TakeDamage(boss._currentHp);
        Assert.True(boss.IsDead);
        Play.Seconds(2);
    }

    [Fact]
    public void Job11_HalloweenEvent()
    {
        KillHalloBoss(BossEventType.Halloween);

        // Candy, about the boss's coin value (60 ± 2), and no coins.
        var candy = Drops<DropItem>("BanhItem");
        Assert.InRange(candy.Length, 58, 62);
        Assert.Empty(Drops<CoinItem>("Coin"));

        // Each candy picked up counts one on the HUD.
        var player = PlayerController.Instance;
        var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") }.AddComponent<BoxCollider2D>();
        foreach (var c in candy.Take(2))
        {
            Send(c, "OnCollisionEnter2D", new Collision2D { collider = ground });
            Send(player, "OnTriggerStay2D", c.GetComponent<Collider2D>());
            Send(player, "OnTriggerStay2D", c.GetComponent<Collider2D>());
        }
        Assert.Equal(2, player.currentCollectValue);
        Assert.Equal("2", ((UnityEngine.UI.Text)SceneBuild.Get(MenuEndGame.Instance.IngamePanel.CollectUI, "_txtValue")).text);
    }

    [Fact]
    public void Job11_BossOutsideTheEventDropsCoinsNotCandy()
    {
        KillHalloBoss(BossEventType.NONE);
        Assert.Empty(Drops<DropItem>("BanhItem"));
        Assert.NotEmpty(Drops<CoinItem>("Coin"));
    }
}
