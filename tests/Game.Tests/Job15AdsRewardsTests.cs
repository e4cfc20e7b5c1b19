using Host;
using UnityEngine;
using Xunit;
using static Hits;

public class Job15AdsRewardsTests
{
    // The level's ad box: each sword hit counts down, the last one plays the rewarded video (the
    // stand-in reports it finished) and drops an egg, and the box goes; the egg lands and gives its
    // coins.
    [Fact]
    public void Job15_AdsRewards()
    {
        Levels.ToHome();
        Levels.Start(1);
        var box = Object.FindObjectOfType<AdsBox>();
        var sword = Sword();
        Levels.WalkTo(box);

        Send(box, "OnTriggerEnter2D", sword);
        Send(box, "OnTriggerEnter2D", sword);
        Assert.Null(Object.FindObjectOfType<AdsEgg>());
        Send(box, "OnTriggerEnter2D", sword);
        var egg = Object.FindObjectOfType<AdsEgg>();
        Assert.NotNull(egg);
        Assert.Equal(new Vector2(0, 6), egg.GetComponent<Rigidbody2D>().velocity);
        Play.Seconds(0.5f);
        Assert.True(box == null);

        var ground = GameManager.Instance.CurrentMapManager.transform.Find("Ground").GetComponent<Collider2D>();
        Send(egg, "OnCollisionEnter2D", new Collision2D { collider = ground });
        Assert.Equal(egg.CoinValue, DropItemSystem.Instance.GetComponentsInChildren<CoinItem>().Length);

        // The ad dialog: a tap on its claim button claims nothing until the hero walks in and its bubble
        // opens; then the tap plays the video and drops the offer, here a wooden chest, which lands,
        // opens on the third sword hit and drops 100 to 200 coins, counted in the level once picked up.
        var dialog = Object.FindObjectOfType<AdsDialog>();
        var button = ((GameObject)SceneBuild.Get(dialog, "_btnClaim")).transform;
        Input.Press(KeyCode.Mouse0, Camera.main.WorldToScreenPoint(button.position));
        Play.Frames(1);
        Assert.Null(Object.FindObjectOfType<AdsEgg>());
        Random.InitState(2);
        Levels.WalkTo(dialog);
        Send(dialog, "OnTriggerEnter2D", PlayerController.Instance._thisCollider);
        Play.Seconds(0.5f);
        Input.Press(KeyCode.Mouse0, Camera.main.WorldToScreenPoint(button.position));
        Play.Frames(1);
        egg = Object.FindObjectOfType<AdsEgg>();
        Assert.Equal(IngameRewardType.WoodenBox, egg.RewardType);
        Send(egg, "OnCollisionEnter2D", new Collision2D { collider = ground });
        var chest = DropItemSystem.Instance.GetComponentInChildren<Chest>();
        var eggCoins = DropItemSystem.Instance.GetComponentsInChildren<CoinItem>();
        for (int i = 0; i < 3; i++) Send(chest, "OnTriggerEnter2D", sword);
        Assert.False(chest.IsLive);
        Assert.Same(chest.OpenSprite, chest.Render.sprite);
        var player = PlayerController.Instance;
        int coins = player.GetIntCoinTotal();
        foreach (var coin in DropItemSystem.Instance.GetComponentsInChildren<CoinItem>())
        {
            if (System.Array.IndexOf(eggCoins, coin) >= 0) continue;
            Send(coin, "OnCollisionEnter2D", new Collision2D { collider = ground });
            Send(player, "OnTriggerStay2D", coin.GetComponent<Collider2D>());
        }
        Assert.InRange(player.GetIntCoinTotal() - coins, 100, 200);
        Play.Seconds(0.5f);
        Assert.True(dialog == null || !dialog.gameObject.activeInHierarchy);
    }

    // Level 1-1 won with the slime's coins and material picked up; the win panel's ×2 button: the
    // video finishes, the coins and materials are given once more, and the button hides so it can't
    // be used twice.
    [Fact]
    public void Job15_X2Reward()
    {
        Levels.ToHome();
        Random.InitState(3);
        Levels.Start(1);
        var player = PlayerController.Instance;
        var slime = Object.FindObjectOfType<Enemy1>();
        var sword = Sword();
        for (int i = 0; i < 10 && !slime.IsDead(); i++) { Send(slime, "OnTriggerEnter2D", sword); Play.Seconds(1); }
        var ground = GameManager.Instance.CurrentMapManager.transform.Find("Ground").GetComponent<Collider2D>();
        foreach (var item in DropItemSystem.Instance.GetComponentsInChildren<DropItem>())
        {
            Send(item, "OnCollisionEnter2D", new Collision2D { collider = ground });
            Send(player, "OnTriggerStay2D", item.GetComponent<Collider2D>());
        }
        int won = player.GetIntCoinTotal();
        Assert.True(won > 0);
        Send(player, "OnTriggerEnter2D", System.Array.Find(Object.FindObjectsOfType<LevelGate>(), g => g.Type == GateType.Finish).GetComponent<Collider2D>());
        var win = (GameWinPanel)SceneBuild.Get(MenuEndGame.Instance, "GameWinPanel");
        Assert.True(Play.Until(() => win.gameObject.activeInHierarchy, 5));
        Play.Frames(1);

        int coin = PrefData.CurrentCoin, count = DataManager.instance.OwnedMaterials.GetNoOfItem("m1-1");
        var x2 = (ButtonBase)SceneBuild.Get(win, "btnX2Reward");
        x2.onClick.Invoke();
        Assert.Equal(coin + won, PrefData.CurrentCoin);
        Assert.Equal(count + 2, DataManager.instance.OwnedMaterials.GetNoOfItem("m1-1"));
        Assert.Equal((2 * won).ToString(), ((TMPro.TMP_Text)SceneBuild.Get(win, "txtCoin")).text);
        Assert.False(x2.gameObject.activeSelf);
    }
}
