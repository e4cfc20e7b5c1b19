using Host;
using Xunit;

// The player's way home and into a zone-1 level: home buttons, panels' close buttons, a level's node on the story
// map, then the pre-battle start button.
static class Levels
{
    // A returning player at home, the day's reward (shown on a new day) closed by its button.
    public static void ToHome()
    {
        Assert.True(Play.ToHome());
        Close("DailyRewardPanel");
    }

    // A returning player who has reached the given level, at home.
    public static void Home(int unlocked)
    {
        Play.Boot();
        PrefData.UnlockedLevel = unlocked;
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady() && Play.TapToPlay());
        Close("DailyRewardPanel");
    }

    // A home button (GameScene's homeButtons) or icon (the guide's mail box, bag and weapon bag) tapped.
    public static void Tap(string button)
    {
        UnityEngine.GameObject.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }

    // A menu panel's own close button.
    public static void Close(string panel)
    {
        ((ButtonBase)SceneBuild.Get(SceneBuild.Get(Menu.Instance, panel), "closeButton")).onClick.Invoke();
        Play.Frames(1);
    }

    // A level's node on the story map: its pre-battle panel.
    public static void Node(int level)
    {
        ((UnityEngine.UI.Button)SceneBuild.Get(Menu.Instance.MapSelection.GetMapNormalItem(1, level), "mainButton")).onClick.Invoke();
        Play.Frames(2);
    }

    // Until the map is loaded and the loading screen is gone.
    public static void Start(int level)
    {
        Node(level);
        ((ButtonBase)SceneBuild.Get(SceneBuild.Get(Menu.Instance, "EquipmentPanel"), "btnStartBattle")).onClick.Invoke();
        Assert.True(Play.Until(() => GameManager.Instance.MapData != null && !GameManager.Instance.IsUIBusy, 10));
    }

    // The hero walks right with its own button until it reaches the given thing.
    public static void WalkTo(UnityEngine.Component to)
    {
        var controls = GameManager.Instance.ButtonController;
        controls.OnButtonRightClicked();
        Assert.True(Play.Until(() => PlayerController.Instance.transform.position.x >= to.transform.position.x, 10));
        controls.OnButtonRightUp();
    }

    // Home from a level: the pause button, the pause panel's Home, then yes to its question.
    public static void Leave()
    {
        GameManager.Instance.ButtonController.ButtonPause.onClick.Invoke();
        Play.Frames(1);
        ((UnityEngine.UI.Button)SceneBuild.Get(SceneBuild.Get(MenuEndGame.Instance, "GamePausePanel"), "btnHome")).onClick.Invoke();
        Play.Frames(1);
        ((UnityEngine.UI.Button)SceneBuild.Get(SceneBuild.Get(Popup.Instance, "ConfirmPopup"), "yesBtn")).onClick.Invoke();
        Assert.True(Play.Until(() => Global.Instance.GameState == GameState.HomeUIs && !GameManager.Instance.IsUIBusy, 5));
    }
}
