/*
 * Tests the launch path from boot through the splash and data load to the home menu, using the
 * Play helpers, plus two detours where the splash stops on a confirm prompt. In the sign-in path,
 * a refused sign-in brings up a login question, and either answer leads on to "Tap to play". In
 * the offline path, a no-connection warning appears, and skipping it loads local data. Prompt and
 * Click find that prompt through the popup's current frame and its private fields, and Click must
 * wait one frame before pressing.
 */
using Host;
using UnityEngine;
using Xunit;

public class Job01StartTests
{
    [Fact]
    public void Job01_Start_LogoSplashDataLoadTapToPlay()
    {
        Play.Boot();
        Play.SetReturningPlayer();
        // ToSplashReady must reach the ready splash before TapToPlay can open the menu.
        Assert.True(Play.ToSplashReady());
        Assert.NotNull(DataManager.instance.CharacterData);
        Assert.True(Play.TapToPlay());
        Assert.True(Menu.Instance.gameObject.activeInHierarchy);
    }

    // The splash's confirm prompt with the given text, if shown.
    static ConfirmPopup Prompt(string content)
    {
        // The `as` cast gives null when the top frame is some other popup type.
        var p = Popup.Instance != null ? Popup.Instance.CurrentFrame as ConfirmPopup : null;
        if (p == null || !p.gameObject.activeInHierarchy) return null;
        // Matching the content text keeps a different confirm prompt from being taken for the one
        // awaited.
        return ((TMPro.TMP_Text)SceneBuild.Get(p, "contentText")).text == content ? p : null;
    }

    static void Click(ConfirmPopup p, string button)
    {
        Play.Frames(1); // the popup's Start wires its buttons
        ((ButtonBase)SceneBuild.Get(p, button)).onClick.Invoke();
    }

    [Fact]
    public void Job01_SignInRefused_AsksToLogin_SkipLoadsLocalLoginRetries()
    {
        const string ask = "Login to backup & restore your data to Cloud?";
        // Each answer runs from a fresh Boot, so the login and skip cases share no state.
        foreach (bool login in new[] { false, true })
        {
            Play.Boot();
            // Refusal is set before ShowSplash so the first sign-in fails and the question
            // appears.
            GooglePlayGames.PlayGamesLocalUser.Refuse = true;
            Object.FindObjectOfType<LogoScene>().ShowSplash();
            Assert.True(Play.Until(() => Prompt(ask) != null));
            // While the question waits, the splash is not yet ready to play.
            Assert.NotEqual("Tap to play", Play.SplashText);
            // Refusal is lifted before the click so that Login's new sign-in attempt can succeed.
            GooglePlayGames.PlayGamesLocalUser.Refuse = false;
            Click(Prompt(ask), login ? "yesBtn" : "noBtn");
            Assert.True(Play.Until(() => Play.SplashText == "Tap to play"));
            Assert.NotNull(DataManager.instance.CharacterData);
            // Only Login signs in and so backs the new player up to the cloud.
            Assert.Equal(login, GameCenter.Instance.IsAuthencated());
            // The game's own database (a launch leaves the default one pointed at the legacy database).
            var record = Firebase.Database.FirebaseDatabase.GetInstance("https://game-main.example").RootReference.Child(Social.localUser.id).GetValueAsync().Result;
            // The player's record exists in the cloud only when Login was pressed.
            Assert.Equal(login, record.Value != null);
        }
    }

    [Fact]
    public void Job01_OfflineFirstLaunch_WarnsThenSkipLoadsLocal()
    {
        Play.Boot();
        // Reachability is cut before ShowSplash, because the splash checks it on launch.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            Object.FindObjectOfType<LogoScene>().ShowSplash();
            var warn = "No internet connection!\nTurn on it to restore your last backup.";
            Assert.True(Play.Until(() => Prompt(warn) != null));
            Click(Prompt(warn), "noBtn");
            Assert.True(Play.Until(() => Play.SplashText == "Tap to play"));
            Assert.True(Play.TapToPlay());
        }
        finally
        {
            // Restored in finally, so later tests in the shared engine loop still see a network.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
