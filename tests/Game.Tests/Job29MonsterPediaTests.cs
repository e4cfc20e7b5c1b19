/*
 * Checks the monster encyclopedia panel against the enemy data it holds. The first test opens it
 * from home, expects one button per enemy, then follows a tap on the second monster through the
 * Easy, Hard and Hell modes. The second test instantiates the panel prefab with a built data asset
 * of 26 entries to exercise paging. Both read the panel's private fields by name.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

public class Job29MonsterPediaTests
{
    static string Text(object panel, string field) { return ((TMPro.TMP_Text)SceneBuild.Get(panel, field)).text; }
    static void Click(object panel, string field) { ((ButtonBase)SceneBuild.Get(panel, field)).onClick.Invoke(); }

    [Fact]
    public void Job29_MonsterPedia()
    {
        Levels.ToHome();
        Levels.Tap("MonsterPediaButton");
        Play.Frames(2);
        var panel = Object.FindObjectOfType<MonsterPediaPanel>();
        Assert.True(panel.gameObject.activeInHierarchy);
        // The expected names and stats come from the panel's own data asset, so the test holds for
        // whatever enemies it lists.
        var data = (GEnemyLevelData)SceneBuild.Get(panel, "monsterData");
        var buttons = (List<ButtonBase>)SceneBuild.Get(panel, "listMonsterButton");
        Assert.Equal(data.ListEnemyDatas.Count, buttons.Count);

        // The first monster is shown at start; a tap on another shows its Easy stats and zone.
        Assert.Equal(data.ListEnemyDatas[0].Name, Text(panel, "monsterName"));
        var slime = data.ListEnemyDatas[1];
        buttons[1].onClick.Invoke();
        Assert.Equal(slime.Name, Text(panel, "monsterName"));
        Assert.Equal(slime.EasyMode.Hp.ToString(), Text(panel, "txtHealth"));
        // The zone label is rich text, so the colour tag is part of the compared string.
        Assert.Equal("Location:<color=#467D9DFF> Forest</color>", Text(panel, "txtMonsterZone"));

        // Modes: next twice reaches Hell (next hidden there), previous goes back to Hard.
        Click(panel, "btnNextMode");
        Assert.Equal("Hard", Text(panel, "modeName"));
        Assert.Equal(slime.HardMode.Hp.ToString(), Text(panel, "txtHealth"));
        Click(panel, "btnNextMode");
        Assert.Equal(slime.HellMode.Damage.ToString(), Text(panel, "txtDamge"));
        Assert.False(((ButtonBase)SceneBuild.Get(panel, "btnNextMode")).gameObject.activeSelf);
        Click(panel, "btnPreMode");
        Assert.Equal(slime.HardMode.CoinValue.ToString(), Text(panel, "txtCoin"));
    }

    // Pages hold 25 monsters each; the page buttons move between them and select the page's first monster.
    [Fact]
    public void Job29_Pages()
    {
        Levels.ToHome();
        // 26 entries at 25 per page give two pages, the second holding only entry 25.
        var data = ScriptableObject.CreateInstance<GEnemyLevelData>();
        var one = ((GEnemyLevelData)SceneBuild.Get(SceneBuild.Get(Menu.Instance, "MonsterPediaPanel"), "monsterData")).ListEnemyDatas[1];
        data.ListEnemyDatas = new List<EnemyInfor3Level>();
        // Each entry copies the real second monster's id, zone and stats, so only the names M0 to
        // M25 tell them apart.
        for (int i = 0; i < 26; i++) data.ListEnemyDatas.Add(new EnemyInfor3Level { Name = "M" + i, SID = one.SID, KindZone = one.KindZone, EasyMode = one.EasyMode, HardMode = one.HardMode, HellMode = one.HellMode });
        var prefab = SceneBuild.Prefab<MonsterPediaPanel>("MonsterPediaPanel");
        // The data is set on the prefab before Instantiate so the new panel builds its pages from
        // the 26 entries; the frame lets that run.
        SceneBuild.Set(prefab, "monsterData", data);
        var panel = Object.Instantiate(prefab, Menu.Instance.transform);
        Play.Frames(1);

        Assert.Equal("1/2", Text(panel, "pageName"));
        Assert.False(((ButtonBase)SceneBuild.Get(panel, "btnPrePageMonster")).gameObject.activeSelf);
        Click(panel, "btnNextPageMonster");
        Assert.Equal("2/2", Text(panel, "pageName"));
        Assert.Equal("M25", Text(panel, "monsterName"));
        Assert.False(((ButtonBase)SceneBuild.Get(panel, "btnNextPageMonster")).gameObject.activeSelf);
        // Next on the last page leaves the page at 2/2.
        Click(panel, "btnNextPageMonster");
        Assert.Equal("2/2", Text(panel, "pageName"));
        Click(panel, "btnPrePageMonster");
        Assert.Equal("1/2", Text(panel, "pageName"));
        Assert.Equal("M0", Text(panel, "monsterName"));
    }
}
