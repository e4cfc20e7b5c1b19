using System.Collections.Generic;
using Host;
using Sydelio.Common;
using Xunit;

public class Job05StoryMapTests
{
    static UnityEngine.UI.Button Node(int level) => (UnityEngine.UI.Button)SceneBuild.Get(Menu.Instance.MapSelection.GetMapNormalItem(1, level), "mainButton");

    static EquipmentPanel Panel => (EquipmentPanel)SceneBuild.Get(Menu.Instance, "EquipmentPanel");

    static string PanelLabel => ((TMPro.TMP_Text)SceneBuild.Get(SceneBuild.Get(Panel, "leftEquipmentPanel"), "label")).text;

    [Fact]
    public void Job05_StoryMap_ChooseZoneAndLevel()
    {
        Levels.ToHome();
        var zoneStars = (TMPro.TextMeshProUGUI[])SceneBuild.Get(Menu.Instance.MapSelection, "zoneStarProgress");
        Assert.Equal("0/30", zoneStars[0].text);
        Assert.True(Node(1).interactable);
        Assert.False(Node(2).interactable);
        Assert.False(Menu.Instance.MapSelection.GetMapNormalItem(1, 2).Unlocked);

        Node(1).onClick.Invoke();
        Play.Frames(1);
        Assert.True(Panel.gameObject.activeInHierarchy);
        Assert.Equal(GameMode.NormalMode, Global.Instance.GameMode);
        Assert.Equal("Zone 1 : Forest\n<size=80%>Level 1</size>", PanelLabel);

        // Level 1 won: the next node opens on the map.
        DataManager.instance.UnlockLevel(1);
        Assert.True(Node(2).interactable);
        Node(2).onClick.Invoke();
        Play.Frames(1);
        Assert.Equal("Zone 1 : Forest\n<size=80%>Level 2</size>", PanelLabel);
        Assert.False(Node(3).interactable);
    }

    [Fact]
    public void Job05_LevelTrigger_ListedKeyQueuedAndKeptWhenThePushFails()
    {
        Levels.ToHome();
        Assert.Contains("lv1.3", RemoteData.Instance.TriggerKey);
        // The trigger server answers an error.
        StaticParam.TriggerAPI = StaticParam.ServerAPI + "missing";
        PrefData.CurrentLevel = 1;
        EventDispatcher.Dispatch(EventKey.UpdateMapCompleted);
        EventDispatcher.Dispatch(EventKey.UpdateMapCompleted);
        Assert.Null(SceneBuild.Get(DataManager.instance, "queueTriggers"));

        // Level 3 started (the game scene sends UpdateMapCompleted): the first listed key of the
        // launch is queued; the win (the level unlock) sends it again and it stays queued once.
        PrefData.UnlockedLevel = PrefData.CurrentLevel = 3;
        EventDispatcher.Dispatch(EventKey.UpdateMapCompleted);
        var queue = (List<string>)SceneBuild.Get(DataManager.instance, "queueTriggers");
        Assert.Equal(new[] { "lv1.3" }, queue);
        DataManager.instance.UnlockLevel(3);
        Assert.Equal(new[] { "lv1.3" }, queue);
        // The push failed: the key stays queued, not marked as pushed.
        Assert.True(Play.Until(() => SceneBuild.Get(DataManager.instance, "iePushTrigger") == null, 15));
        Assert.Equal(new[] { "lv1.3" }, queue);
        Assert.DoesNotContain("lv1.3", PrefData.PushedTrigger);
    }
}
