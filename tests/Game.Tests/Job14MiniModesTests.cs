/*
 * Runs the mini modes from the home screen's mode button and checks season progress saved through
 * PrefData under the TARGET1_AMOUNT, TARGET2_AMOUNT and TARGET3_AMOUNT keys. ToMinimodePanel must
 * come first in each test: it moves the first season's dates around the present and opens the
 * panel. The defend tests start a run from the equipment panel, collect cakes or kill spawned
 * enemies, and check what is saved and what the pool hands out next. The labyrinth test collects
 * all 11 dropped targets on the way to its gate. The chest test sets the amounts directly and
 * checks when the claim button is enabled and what remains after a claim.
 */
using System;
using Host;
using UnityEngine;
using Xunit;

public class Job14MiniModesTests
{
    /// <summary>
    /// Read fresh on each use, so the tests always reach the panel instance the menu currently
    /// holds.
    /// </summary>
    static MinimodePanel Panel => Menu.Instance.MinimodePanel;

    /// <summary>
    /// SceneBuild.Get reads the named member of the owner, here cast to a TMP text.
    /// </summary>
    static string Text(object owner, string field) => ((TMPro.TMP_Text)SceneBuild.Get(owner, field)).text;

    static ButtonBase Button(object owner, string field) => (ButtonBase)SceneBuild.Get(owner, field);

    // The home screen's mini-mode button.
    static ButtonBase ModesButton() => GameObject.Find("MinimodeButton").GetComponent<ButtonBase>();

    // Home, with the first season running now (the data's dates are made to hold today), then the
    // mini mode panel.
    static MiniModeSeason ToMinimodePanel()
    {
        Levels.ToHome();
        // Reads the data manager's _data member; changes to this season object are what the panel
        // sees next time it opens.
        var season = ((MiniModeData)SceneBuild.Get(DataManager.instance, "_data")).ListSeason[0];
        // The window runs from yesterday to 30 days ahead, so now falls inside it. The dates are
        // set before the button press so the panel opens with the season running.
        season.FromDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
        season.ToDate = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss");
        ModesButton().onClick.Invoke();
        Play.Frames(1);
        return season;
    }

    [Fact]
    public void Job14_MiniModes_DefendCakesCookedAndCollected_SeasonTargetMet()
    {
        var season = ToMinimodePanel();
        // With no progress yet, target 1 reads "0/" and the target number.
        Assert.Equal("0/" + season.Target1No, Text(Panel, "txtTarget1"));

        Button(Panel, "btnDefendMode").onClick.Invoke();
        Play.Frames(1);
        var equipment = (EquipmentPanel)SceneBuild.Get(Menu.Instance, "EquipmentPanel");
        Assert.True(equipment.gameObject.activeInHierarchy);
        Assert.Equal("Cuisine Sprint", Text(equipment.GetComponent<EquipmentMinimodePanel>(), "txtLevel"));
        Button(equipment, "btnStartBattle").onClick.Invoke();
        Assert.True(Play.Until(() => GameManager.Instance.CurrentMapManager != null, 10));
        Assert.Equal(GameMode.MiniMode, Global.Instance.GameMode);
        Assert.Equal("Minimode_defend", GameManager.Instance.GetCurrentLevelName());

        // The bear cooks cakes while the spawner's enemies come; the hero picks up the landed cakes
        // (the messages the physics would send) up to the season's target 1, then the time runs out.
        var map = GameManager.Instance.CurrentMapManager.transform;
        var ground = map.Find("Ground").GetComponent<Collider2D>();
        // An enemy's distance from x = 0 must shrink within one second, which shows it is moving
        // toward the middle.
        Assert.True(Play.Until(() => map.GetComponentsInChildren<Enemy>().Length > 0, 10));
        var enemy = map.GetComponentInChildren<Enemy>().transform;
        float away = Mathf.Abs(enemy.position.x);
        Play.Seconds(1);
        Assert.True(Mathf.Abs(enemy.position.x) < away);
        Assert.True(Play.Until(() => map.GetComponentsInChildren<DropItem>().Length > 0, 10));
        // On each check every drop item is landed on the ground and offered to the hero, until the
        // collected value reaches Target1No or 60 seconds pass.
        Assert.True(Play.Until(() =>
        {
            foreach (var cake in map.GetComponentsInChildren<DropItem>())
            {
                Hits.Send(cake, "OnCollisionEnter2D", new Collision2D { collider = ground });
                PlayerController.Instance.OnTriggerStay2D(cake.GetComponent<Collider2D>());
            }
            return PlayerController.Instance.GetCurrentValue() >= season.Target1No;
        }, 60));
        // Steps one second at a time for DefendDuration + 2 seconds, so the timer runs out; a
        // duration of 60 gives 62 steps.
        for (int i = 0; i < season.DefendDuration + 2; i++) Engine.Step(1f);

        // The saved TARGET1_AMOUNT equals this run's collected value, and defend leaves
        // TARGET2_AMOUNT untouched at 0.
        Assert.Equal(PlayerController.Instance.GetCurrentValue(), PrefData.GetCurrentSeasonAmount("TARGET1_AMOUNT"));
        Assert.True(PrefData.GetCurrentSeasonAmount("TARGET1_AMOUNT") >= season.Target1No);
        Assert.Equal(0, PrefData.GetCurrentSeasonAmount("TARGET2_AMOUNT"));
        var result = (MiniResultPanel)SceneBuild.Get(MenuEndGame.Instance, "MiniResultPanel");
        Assert.True(result.gameObject.activeInHierarchy);
    }

    // The first turn's enemies killed: the next turn comes, its enemies, handed out again by the pool,
    // alive.
    [Fact]
    public void Job14_MiniModes_DefendTurnCleared_NextTurnAlive()
    {
        ToMinimodePanel();
        // A fixed seed before the run starts makes the enemy spawns repeat.
        UnityEngine.Random.InitState(1);
        Button(Panel, "btnDefendMode").onClick.Invoke();
        Play.Frames(1);
        Button((EquipmentPanel)SceneBuild.Get(Menu.Instance, "EquipmentPanel"), "btnStartBattle").onClick.Invoke();
        Assert.True(Play.Until(() => GameManager.Instance.CurrentMapManager != null, 10));
        var map = GameManager.Instance.CurrentMapManager.transform;
        Assert.True(Play.Until(() => map.GetComponentsInChildren<Enemy>().Length == 2, 10));
        var first = map.GetComponentsInChildren<Enemy>();
        var sword = Hits.Sword();
        Assert.True(Play.Until(() =>
        {
            // Only living enemies are hit; the wait ends once all first-turn enemies are
            // deactivated.
            foreach (var e in first) if (!e.IsDead()) Hits.Send(e, "OnTriggerEnter2D", sword);
            return Array.TrueForAll(first, e => !e.gameObject.activeSelf);
        }, 15));
        Assert.True(Play.Until(() => map.GetComponentsInChildren<Enemy>().Length == 2, 5));
        var next = map.GetComponentsInChildren<Enemy>();
        // At least one next-turn enemy is an object from the first turn, which shows the pool
        // reuses them; the check below shows each comes back alive.
        Assert.Contains(next, e => Array.IndexOf(first, e) >= 0);
        Assert.All(next, e => Assert.False(e.IsDead()));
    }

    [Fact]
    public void Job14_MiniModes_MatrixFinishGate_SeasonAmountSaved()
    {
        ToMinimodePanel();
        Button(Panel, "btnMatrixMode").onClick.Invoke();
        Play.Frames(1);
        Button((EquipmentPanel)SceneBuild.Get(Menu.Instance, "EquipmentPanel"), "btnStartBattle").onClick.Invoke();
        Assert.True(Play.Until(() => GameManager.Instance.CurrentMapManager != null, 10));
        Assert.Equal("Minimode_labyrinth", GameManager.Instance.GetCurrentLevelName());
        // Two seconds for the map to drop its targets before they are counted.
        Play.Seconds(2);

        // The targets the map dropped land (the message the physics would send); the hero runs right
        // with its button, touching each target on the way, and into the finish gate.
        var map = GameManager.Instance.CurrentMapManager;
        var ground = map.transform.Find("Ground").GetComponent<Collider2D>();
        var items = map.GetComponentsInChildren<DropItem>();
        Assert.Equal(11, items.Length);
        foreach (var item in items) Hits.Send(item, "OnCollisionEnter2D", new Collision2D { collider = ground });
        var hero = PlayerController.Instance;
        var gate = map.GetComponentInChildren<LevelGate>();
        // The right button is pressed and never released, so the hero keeps running until the wait
        // ends.
        GameManager.Instance.ButtonController.OnButtonRightClicked();
        Assert.True(Play.Until(() =>
        {
            foreach (var item in items)
                if (Mathf.Abs(item.transform.position.x - hero.transform.position.x) < 0.5f) hero.OnTriggerStay2D(item.GetComponent<Collider2D>());
            return hero.transform.position.x >= gate.transform.position.x;
        }, 30));
        Assert.Equal(11, hero.GetCurrentValue());
        hero.OnTriggerEnter2D(gate.GetComponent<Collider2D>());
        Play.Seconds(0.5f);

        // The 11 targets are saved to TARGET2_AMOUNT, and TARGET3_AMOUNT stays 0.
        Assert.Equal(11, PrefData.GetCurrentSeasonAmount("TARGET2_AMOUNT"));
        Assert.Equal(0, PrefData.GetCurrentSeasonAmount("TARGET3_AMOUNT"));
        var result = (MiniResultPanel)SceneBuild.Get(MenuEndGame.Instance, "MiniResultPanel");
        Assert.True(result.gameObject.activeInHierarchy);
    }

    [Fact]
    public void Job14_SeasonChest_ClaimOnlyWhenAllTargetsMet_ExtraCarriesOver()
    {
        var season = ToMinimodePanel();
        // Target 1 goes 2 over, target 2 is met exactly, and target 3 is left one short; with a
        // Target1No of 10, target 1 becomes 12.
        PrefData.AddCurrentSeasonAmount("TARGET1_AMOUNT", season.Target1No + 2);
        PrefData.AddCurrentSeasonAmount("TARGET2_AMOUNT", season.Target2No);
        PrefData.AddCurrentSeasonAmount("TARGET3_AMOUNT", season.Target3No - 1);
        // Reopening the panel makes it read the amounts again.
        ModesButton().onClick.Invoke();
        Assert.False(Button(Panel, "btnClaim").interactable);

        // Target 3 now reaches its number, so all three targets are met.
        PrefData.AddCurrentSeasonAmount("TARGET3_AMOUNT", 1);
        ModesButton().onClick.Invoke();
        Assert.True(Button(Panel, "btnClaim").interactable);
        Button(Panel, "btnClaim").onClick.Invoke();
        Play.Frames(1);

        var popup = UnityEngine.Object.FindObjectOfType<OpenChestPopup>();
        Assert.NotNull(popup);
        Assert.True(popup.gameObject.activeInHierarchy);
        // A claim subtracts each target from its amount: 12 − 10 leaves 2 for target 1, and target
        // 3 drops to 0, so the extra carries over.
        Assert.Equal(2, PrefData.GetCurrentSeasonAmount("TARGET1_AMOUNT"));
        Assert.Equal(0, PrefData.GetCurrentSeasonAmount("TARGET3_AMOUNT"));
        Assert.Equal("2/" + season.Target1No, Text(Panel, "txtTarget1"));
        // With target 3 back at 0, the targets are no longer all met and the claim button is
        // disabled again.
        Assert.False(Button(Panel, "btnClaim").interactable);
    }
}
