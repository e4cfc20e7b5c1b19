/*
 * Tests the pre-battle equipment panel that opens from a zone 1 level node. In the first test, the
 * player swaps swords between slots, picks an owned hero and a crafted pet, sees the mission rows
 * and locked difficulties, and then starts the battle. The test checks that the loaded level uses
 * every choice. In the second test, all of level 1's Ease missions are filled in, and Hard then
 * unlocks with its own mission targets. The helpers press private Button fields, list a panel's
 * item components under its itemContainer, and open a level node and wait two frames for the
 * panel.
 */
using System.Linq;
using Host;
using Xunit;

public class Job07PreBattleTests
{
    /// <summary>
    /// Read on each use, so it always gives the menu's current panel instance.
    /// </summary>
    static EquipmentPanel Panel => (EquipmentPanel)SceneBuild.Get(Menu.Instance, "EquipmentPanel");

    static void Click(object owner, string field) => ((UnityEngine.UI.Button)SceneBuild.Get(owner, field)).onClick.Invoke();

    static T[] Items<T>(object panel) where T : UnityEngine.Component
        => ((UnityEngine.Transform)SceneBuild.Get(panel, "itemContainer")).GetComponentsInChildren<T>();

    static void OpenLevel(int level)
    {
        Click(Menu.Instance.MapSelection.GetMapNormalItem(1, level), "mainButton");
        Play.Frames(2);
    }

    [Fact]
    public void Job07_PreBattle_PickSwordsHeroDifficultyAndStart()
    {
        Levels.ToHome();
        var hero2 = DataManager.instance.OwnedCharacterData.Datas.First(c => c.ID == 2);
        Assert.True(DataManager.instance.UnLockCharacter(hero2, SMCurreny.Coin, true));
        // Level 1 is marked won so that the level 2 node can be opened.
        DataManager.instance.UnlockLevel(1);
        OpenLevel(2);
        Assert.True(Panel.gameObject.activeInHierarchy);
        // The saved defaults are sword 1 in slot 1 and sword 6 in slot 2.
        Assert.Equal(1, PrefData.CurrentSword1);
        Assert.Equal(6, PrefData.CurrentSword2);

        // Sword slot 1: picking the sword held in slot 2 swaps the two.
        Click(Panel, "btnEquiptSword1");
        Play.Frames(1);
        var weapons = (EquipWeaponPanel)SceneBuild.Get(Menu.Instance, "EquipWeaponPanel");
        Assert.True(weapons.gameObject.activeInHierarchy);
        // Choosing sword 6 for slot 1 while slot 2 holds it swaps the two: slot 1 becomes 6 and
        // slot 2 becomes 1.
        Click(Items<EquipWeaponItem>(weapons).First(i => i.swordInfo.n_Id == 6), "mainButton");
        Assert.Equal(6, PrefData.CurrentSword1);
        Assert.Equal(1, PrefData.CurrentSword2);
        // The data manager's current sword follows the saved pick.
        Assert.Equal(6, DataManager.instance.CurrentSword1.n_Id);

        // Hero: only owned heroes are listed; the pick is saved.
        Click(Panel, "btnSelectCharacter");
        Play.Frames(1);
        var heroes = Items<EquipCharacterItem>(SceneBuild.Get(Menu.Instance, "EquipCharacterPanel"));
        // Only heroes 1 and 2 are owned after the unlock above, and they are listed in that order.
        Assert.Equal(new[] { 1, 2 }, heroes.Select(h => h.characterInfo.ID).ToArray());
        Click(heroes[1], "mainButton");
        Assert.Equal(2, PrefData.CurrentCharacter);

        // Pet: the owned pet picked here is the one that joins the level.
        DataManager.instance.OwnedMaterials.AddItem("m1-1", 5);
        PrefData.UpdateSpellsPet(10);
        Assert.True(DataManager.instance.CraftPet(1));
        Click(Panel, "btnSelectPet");
        Play.Frames(1);
        Click(Items<EquipPetItem>(SceneBuild.Get(Menu.Instance, "EquipPetPanel"))[0], "mainButton");
        // The first listed pet is the one crafted, and it is saved as the current pet.
        Assert.Equal(1, PrefData.CurrentPetID);

        // The level's missions, shown for Ease.
        var rows = (MonsterItemEquipment[])SceneBuild.Get(SceneBuild.Get(Panel, "leftEquipmentPanel"), "monsters");
        Assert.Equal("<color=\"white\">Defeat</color>", ((TMPro.TMP_Text)SceneBuild.Get(rows[0], "content")).text);
        // On Ease, the first mission asks for 4; Hard raises it to 5.
        Assert.Contains(">4<", ((TMPro.TMP_Text)SceneBuild.Get(rows[0], "quantity")).text);

        // Difficulty: Hard and Hell stay locked until Ease is completed.
        var modes = (ButtonBase[])SceneBuild.Get(Panel, "btnEnemyModes");
        // Index 1 is Hard and index 2 is Hell, and both stay disabled until Ease is completed.
        Assert.False(modes[1].interactable);
        Assert.False(modes[2].interactable);
        Assert.True(modes[1].transform.Find("Lock").gameObject.activeSelf);

        Click(Panel, "btnStartBattle");
        // The wait is bounded at 10 seconds for the level's map manager to exist.
        Assert.True(Play.Until(() => GameManager.Instance.CurrentMapManager != null, 10));
        // Zone 1 level 2 loads as "level1-2", and the current level is saved as 2.
        Assert.Equal("level1-2", GameManager.Instance.GetCurrentLevelName());
        Assert.Equal(2, PrefData.CurrentLevel);
        Assert.Equal(GameState.Playing, Global.Instance.GameState);
        Assert.Equal(EnemyMode.Ease, Global.Instance.EnemyMode);
        Assert.Equal(2, PlayerController.Instance.charInfor.ID);
        Assert.True(GameManager.Instance.ButtonController.gameObject.activeInHierarchy);
        var pet = UnityEngine.Object.FindObjectOfType<PetBase>();
        // The spawned pet follows the chosen hero's transform.
        Assert.Same(PlayerController.Instance.transform, pet.Player);
        Assert.NotNull(SceneBuild.Get(pet, "petAnim"));
    }

    [Fact]
    public void Job07_Difficulty_HardOpensAfterEaseIsCompleted()
    {
        Levels.ToHome();
        // Filling every mission of zone 1 level 1 up to its Ease target marks Ease as completed.
        foreach (var m in DataManager.instance.MissionData.ListMissionData[0].ListLevelMission[0].ListMission)
            m.SetCurrentAmount(EnemyMode.Ease, m.GetTargetAmount(EnemyMode.Ease));
        OpenLevel(1);
        var modes = (ButtonBase[])SceneBuild.Get(Panel, "btnEnemyModes");
        Assert.True(modes[1].interactable);
        // Hell stays locked, because only Ease was completed.
        Assert.False(modes[2].interactable);

        // Selecting Hard updates the mission rows to Hard's targets.
        modes[1].onClick.Invoke();
        var rows = (MonsterItemEquipment[])SceneBuild.Get(SceneBuild.Get(Panel, "leftEquipmentPanel"), "monsters");
        Assert.Contains(">5<", ((TMPro.TMP_Text)SceneBuild.Get(rows[0], "quantity")).text);
        Click(Panel, "btnStartBattle");
        Assert.Equal(EnemyMode.Hard, Global.Instance.EnemyMode);
        // The map node's data keeps Hard as the level's chosen difficulty.
        Assert.Equal(EnemyMode.Hard, Menu.Instance.MapSelection.GetMapNormalItem(1, 1).data.CurrentEnemyMode);
    }
}
