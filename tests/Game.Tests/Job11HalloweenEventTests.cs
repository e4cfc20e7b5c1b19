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

    [Fact]
    public void Job11_HalloweenEvent()
    {
        // Level 1-8, the Halloween map: Halo enemies, and the Hallo boss that appears and fights.
        var boss = Job09EnemiesAndBossesTests.PlayLevel(8);
        Assert.IsType<E41Hallo>(boss);
        Assert.NotNull(Object.FindObjectOfType<E7_Madpine>());
        Assert.NotNull(Object.FindObjectOfType<E38Lapis>());
        // Every enemy stands on the hero's ground, within the sword's reach.
        Assert.All(Object.FindObjectsOfType<Enemy>(), e => Assert.Equal(PlayerController.Instance.transform.position.y, e.transform.position.y));
        Assert.True(Play.Until(() => boss.gameObject.activeSelf, 8));
        Job09EnemiesAndBossesTests.KillBoss(boss);
        Play.Seconds(2);

        // Candy, about the boss's coin value (± 2), and no coins.
        var candy = Drops<DropItem>("BanhItem");
        Assert.InRange(candy.Length, boss.info.CurrentMode.CoinValue - 2, boss.info.CurrentMode.CoinValue + 2);
        Assert.Empty(Drops<CoinItem>("Coin"));

        // Each candy picked up counts one on the HUD.
        var player = PlayerController.Instance;
        var ground = GameManager.Instance.CurrentMapManager.transform.Find("Ground").GetComponent<Collider2D>();
        foreach (var c in candy.Take(2))
        {
            Send(c, "OnCollisionEnter2D", new Collision2D { collider = ground });
            Send(player, "OnTriggerStay2D", c.GetComponent<Collider2D>());
            Send(player, "OnTriggerStay2D", c.GetComponent<Collider2D>());
        }
        Assert.Equal(2, player.currentCollectValue);
        Assert.Equal("2", ((UnityEngine.UI.Text)SceneBuild.Get(MenuEndGame.Instance.IngamePanel.CollectUI, "_txtValue")).text);
    }
}
