/*
 * Plays level 1 through the E2 kill, the door and the finish gate, then checks mission progress in
 * memory, in the saved JSON and on the map screen. KillE2 and Finish are shared by both tests and
 * must be called in that order within one run, since Finish expects the kill to have happened. The
 * second test writes a kill amount into the Level11 mission object before starting, runs the level
 * twice, and checks that the amount stops at its target.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class Job13LevelMissionsTests
{
    /// <summary>
    /// The first level mission of the first map's loaded mission data; the second test changes its
    /// kill amount directly and then reads the same object back.
    /// </summary>
    static SMLevelMission Level11 => DataManager.instance.MissionData.ListMissionData[0].ListLevelMission[0];

    // Sword hits until the level's E2 dies.
    static void KillE2()
    {
        var e2 = Object.FindObjectsOfType<Enemy>().First(e => e.id == EnemyTypeID.E2);
        var sword = Hits.Sword();
        // The cap of 20 one-second swings bounds the loop; the assert below fails the test if E2
        // is still alive.
        for (int i = 0; i < 20 && !e2.IsDead(); i++)
        {
            Hits.Send(e2, "OnTriggerEnter2D", sword);
            Play.Seconds(1);
        }
        Assert.True(e2.IsDead());
    }

    // The player walks into a gate: the trigger the physics would send.
    static void Enter(LevelGate gate)
    {
        // The handler is called directly because no real contact happens in the test.
        PlayerController.Instance.OnTriggerEnter2D(gate.GetComponent<Collider2D>());
    }

    static void Finish()
    {
        Enter(Object.FindObjectsOfType<LevelGate>().First(g => g.Type == GateType.Finish));
        Assert.True(Play.Until(() => MenuEndGame.Instance.GameWinPanel.gameObject.activeInHierarchy, 5));
        // One extra frame after the win panel appears, before callers read stars and saved
        // missions.
        Play.Frames(1);
    }

    [Fact]
    public void Job13_LevelMissionsAndStars_CountedSavedShownOnMap()
    {
        Levels.ToHome();
        Levels.Start(1);
        KillE2();
        // The level's door: the hero walks right to it, its button shows, and a tap on the button takes
        // the hero through to the gate it leads to.
        var door = Object.FindObjectsOfType<LevelGate>().First(g => g.Type == GateType.ChangeArea && g._nextGate.transform.position.x > g.transform.position.x);
        // The right button stays held until the door's inside button shows, then it is released
        // before the tap.
        GameManager.Instance.ButtonController.OnButtonRightClicked();
        Assert.True(Play.Until(() => door.GetInsideButton.activeSelf, 10));
        GameManager.Instance.ButtonController.OnButtonRightUp();
        // The tap lands at the screen point of the inside button.
        Input.Press(KeyCode.Mouse0, Camera.main.WorldToScreenPoint(door.GetInsideButton.transform.position));
        Play.Frames(1);
        Assert.True(Play.Until(() => !GameManager.Instance.IsUIBusy, 5));
        Assert.Equal(door._nextGate.transform.position.x, PlayerController.Instance.transform.position.x);
        Finish();

        // Discovery done (1 star); one of three kills counted.
        Assert.Equal(1, DataManager.instance.GetMissionStar(1, 1, EnemyMode.Ease));
        // The saved JSON for map 1 is parsed back, so the amounts checked below are the persisted
        // ones.
        var saved = JsonUtility.FromJson<SMMissionData>(PrefData.GetMapMission(1)).ListLevelMission[0].ListMission;
        Assert.Equal(1, saved.First(m => m.Type == SMMissionType.Kill).GetCurrentAmount(EnemyMode.Ease));
        Assert.Equal(1, saved.First(m => m.Type == SMMissionType.Discovery).GetCurrentAmount(EnemyMode.Ease));
        // Amounts are kept per mode: an Ease run leaves the Hard kill count at 0.
        Assert.Equal(0, saved.First(m => m.Type == SMMissionType.Kill).GetCurrentAmount(EnemyMode.Hard));

        // The map node shows one star.
        var stars = (GameObject[])SceneBuild.Get(Menu.Instance.MapSelection.GetMapNormalItem(1, 1), "stars");
        Assert.Equal(new[] { true, false, false }, stars.Select(s => s.activeSelf).ToArray());
    }

    [Fact]
    public void Job13_KillsAddUpOverRuns_CompletedMissionNoLongerCounts()
    {
        Levels.ToHome();
        var kill = Level11.ListMission.First(m => m.Type == SMMissionType.Kill);
        // One short of the target, so a single E2 kill completes the mission; for a target of 3
        // this sets 2.
        kill.SetCurrentAmount(EnemyMode.Ease, kill.GetTargetAmount(EnemyMode.Ease) - 1);
        Levels.Start(1);
        KillE2();
        Finish();
        Assert.Equal(kill.GetTargetAmount(EnemyMode.Ease), kill.GetCurrentAmount(EnemyMode.Ease));
        Assert.Equal(1, DataManager.instance.GetMissionStar(1, 1, EnemyMode.Ease));

        ((ButtonBase)SceneBuild.Get(MenuEndGame.Instance.GameWinPanel, "btnHome")).onClick.Invoke();
        Play.Frames(2);
        Levels.Start(1);
        KillE2();
        Finish();
        // After the second run the amount still equals the target (3 stays 3 in the example
        // above), so a completed kill mission takes no more kills.
        Assert.Equal(kill.GetTargetAmount(EnemyMode.Ease), kill.GetCurrentAmount(EnemyMode.Ease));
    }
}
