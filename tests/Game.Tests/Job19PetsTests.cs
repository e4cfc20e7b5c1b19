using Host;
using UnityEngine;
using Xunit;

public class Job19PetsTests
{
    // Puppy (pet 1): craft 10 pet spells + m1-1 x5; level 1: 25 pet spells + m1-1 x6 + m3-1 x3 (HP 15).
    static PetInfor Puppy { get { return DataManager.instance.GetPetInfor(1); } }

    static string Notice { get { return NotificationText.Instance.Text.text; } }

    static int Count(string id) { return DataManager.instance.GetOwnedMaterialCount(id); }

    // The pet bag's craft button, on the first pet (Puppy).
    static void ClickCraft()
    {
        ((ButtonBase)SceneBuild.Get(Object.FindObjectOfType<PetBagPanel>(), "btnCraft")).onClick.Invoke();
    }

    // The home screen's pet bag button.
    static void OpenPetBag()
    {
        Levels.Tap("PetBagButton");
        Play.Frames(2);
    }

    // The pre-battle pet list: level 1's node on the map, then the pet button.
    static Transform PetList()
    {
        Levels.Node(1);
        ((ButtonBase)SceneBuild.Get(SceneBuild.Get(Menu.Instance, "EquipmentPanel"), "btnSelectPet")).onClick.Invoke();
        Play.Frames(2);
        return (Transform)SceneBuild.Get(SceneBuild.Get(Menu.Instance, "EquipPetPanel"), "itemContainer");
    }

    [Fact]
    public void Job19_Pets()
    {
        Levels.ToHome();
        // The pre-battle pet list was opened once: its listener is on.
        var list = PetList();
        var listed = list.childCount;
        Levels.Close("EquipPetPanel");
        Levels.Close("EquipmentPanel");
        OpenPetBag();

        DataManager.instance.OwnedMaterials.AddItem("m1-1", 11);
        DataManager.instance.OwnedMaterials.AddItem("m3-1", 3);
        PrefData.UpdateSpellsPet(35);
        ClickCraft();
        Assert.True(DataManager.instance.OwnedPet.IsOwnedPet(1));
        Assert.Equal(0, Puppy.currentLevel);
        Assert.Equal(25, PrefData.CurrentSpellsPet);
        Assert.Equal(6, Count("m1-1"));
        Assert.Equal(listed + 1, list.childCount);

        // Picked in the pre-battle pet list, then upgraded: every material of the level is spent, the
        // bonus follows the level.
        Levels.Close("PetBagPanel");
        ((ButtonBase)SceneBuild.Get(PetList().GetComponentInChildren<EquipPetItem>(), "mainButton")).onClick.Invoke();
        Assert.Equal(1, PrefData.CurrentPetID);
        Levels.Close("EquipPetPanel");
        Levels.Close("EquipmentPanel");
        OpenPetBag();
        ClickCraft();
        Assert.Equal(1, Puppy.currentLevel);
        Assert.Equal(0, PrefData.CurrentSpellsPet);
        Assert.Equal(0, Count("m1-1"));
        Assert.Equal(0, Count("m3-1"));
        Assert.Equal(15, PrefData.HpExtraPet);
        Assert.Contains("\"CurrentLevel\":1", PrefData.OwnedPetData);

        // The next launch reads the bonus from the saves: the pre-battle panel's HP still holds it.
        Levels.Close("PetBagPanel");
        Levels.Node(1);
        var hp = ((TMPro.TMP_Text)SceneBuild.Get(SceneBuild.Get(Menu.Instance, "EquipmentPanel"), "txtHP")).text;
        Play.Boot(true);
        Assert.True(Play.ToSplashReady() && Play.TapToPlay());
        Levels.Node(1);
        Assert.Equal(hp, ((TMPro.TMP_Text)SceneBuild.Get(SceneBuild.Get(Menu.Instance, "EquipmentPanel"), "txtHP")).text);
        Assert.Equal(15, PlayerPrefs.GetFloat("HpExtraPet"));
    }

    [Fact]
    public void Job19_Pets_MissingSpellsOrMaterials()
    {
        Levels.ToHome();
        OpenPetBag();
        DataManager.instance.OwnedMaterials.AddItem("m1-1", 4);
        PrefData.UpdateSpellsPet(9);
        ClickCraft();
        Assert.Equal("YOU HAVEN'T GOT ENOUGH PET SPELLS!", Notice);
        PrefData.UpdateSpellsPet(1);
        ClickCraft();
        Assert.Equal("YOU HAVEN'T GOT ENOUGH MATERIALS!", Notice);
        Assert.False(DataManager.instance.OwnedPet.IsOwnedPet(1));
        Assert.Equal(-1, Puppy.currentLevel);
        Assert.Equal(10, PrefData.CurrentSpellsPet);
        Assert.Equal(4, Count("m1-1"));
    }
}
