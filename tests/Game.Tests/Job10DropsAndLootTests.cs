using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Hits;

public class Job10DropsAndLootTests
{
    static void EnterLevel()
    {
        Levels.ToHome();
        Random.InitState(3);
        Levels.Start(1);
    }

    static T[] Drops<T>() where T : Component
    {
        return DropItemSystem.Instance.GetComponentsInChildren<T>().Where(d => d.gameObject.activeSelf).ToArray();
    }

    // The item lands on the ground, then the hero walks over it.
    static void Collect(PlayerController player, DropItem item)
    {
        var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") }.AddComponent<BoxCollider2D>();
        Send(item, "OnCollisionEnter2D", new Collision2D { collider = ground });
        Send(player, "OnTriggerStay2D", item.GetComponent<Collider2D>());
    }

    [Fact]
    public void Job10_DropsAndLoot()
    {
        EnterLevel();
        var player = PlayerController.Instance;
        var sword = Sword();

        // The slime's death drops its coin value (3) in bronze coins and its material (m1-1, from the
        // map data: 2 with this seed); picking them up counts 1 coin and the materials.
        var slime = Object.FindObjectOfType<Enemy1>();
        for (int i = 0; i < 10 && !slime.IsDead(); i++) { Send(slime, "OnTriggerEnter2D", sword); Play.Seconds(1); }
        var coins = Drops<CoinItem>();
        Assert.Equal(3, coins.Length);
        Collect(player, coins[0]);
        Assert.Equal(1, player.GetIntCoinTotal());
        foreach (var m in Drops<DropItem>().Where(d => d.Type == DropItemType.MATERIAL)) Collect(player, m);
        Assert.Equal(2, player.collectedDropItems.Single(m => m.Id == "m1-1").Count);

        // The map's barrel breaks on the third sword hit and drops its coins (2); its pieces fade and go.
        var barrel = Object.FindObjectOfType<Barrel>();
        int before = Drops<CoinItem>().Length;
        Send(barrel, "OnTriggerEnter2D", sword);
        Send(barrel, "OnTriggerEnter2D", sword);
        Assert.Equal(before, Drops<CoinItem>().Length);
        Send(barrel, "OnTriggerEnter2D", sword);
        Assert.Equal(before + 2, Drops<CoinItem>().Length);

        // The map's chest opens on its third hit, drops once (5 coins), and takes no more hits.
        var chest = Object.FindObjectOfType<Chest>();
        for (int i = 0; i < 4; i++) Send(chest, "OnTriggerEnter2D", sword);
        Assert.False(chest.IsLive);
        Assert.Same(chest.OpenSprite, chest.Render.sprite);
        Assert.Equal(before + 7, Drops<CoinItem>().Length);
        // The barrel's broken pieces fade and go.
        Play.Seconds(3);
        Assert.Null(Object.FindObjectOfType<BrokeEffect>());

        // The hero walks to the map's gold pile; it gives a coin on each of its 3 hits, then goes; he picks
        // the coins up.
        var gold = Object.FindObjectOfType<BigGold>();
        int coin = player.GetIntCoinTotal();
        Levels.WalkTo(gold);
        for (int i = 0; i < 4; i++) Send(gold, "OnTriggerEnter2D", sword);
        var pile = GameManager.Instance.DropItemsTran.GetComponentsInChildren<CoinItem>();
        Assert.Equal(3, pile.Length);
        Play.Frames(1);
        Assert.True(gold == null);
        foreach (var c in pile) Collect(player, c);
        Assert.Equal(coin + 3, player.GetIntCoinTotal());
    }

    [Fact]
    public void Job10_RewardsNotDroppedTogether()
    {
        EnterLevel();

        // Only one kind drops when kinds don't drop together: the first that wins its roll...
        var both = new RewardSetting { RewardType = BarrelRewardType.Coin | BarrelRewardType.HPPotion, CanDropTogether = false, _coinAppearRate = 100, _hpAppearRate = 100 };
        DropItemSystem.Instance.DropRewards(Vector3.zero, both);
        Assert.Single(Drops<CoinItem>());
        Assert.Empty(Drops<HPItem>());

        // ...and with every roll lost, a compulsory reward still drops its last kind.
        DropItemSystem.Instance.ClearSpawnedMaterials();
        var compulsory = new RewardSetting { RewardType = BarrelRewardType.Coin | BarrelRewardType.HPPotion, CanDropTogether = false, Compulsory = true };
        DropItemSystem.Instance.DropRewards(Vector3.zero, compulsory);
        Assert.Empty(Drops<CoinItem>());
        Assert.Single(Drops<HPItem>());
    }

    // A boss map's enemies carry the drops its data gives them (level 1-10: m3-3 on each).
    [Fact]
    public void Job10_BossMapEnemyDrops()
    {
        Levels.Home(10);
        Levels.Start(10);
        var enemies = GameManager.Instance.CurrentMapManager.GetComponentsInChildren<Enemy>(true);
        Assert.NotEmpty(enemies);
        Assert.All(enemies, e => Assert.Equal("m3-3", Assert.Single(e.DropInfo).MaterialId));
    }
}
