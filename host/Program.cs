using System;
using Sydelio.Common;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// dotnet run --project host: the game from the logo to the home menu, printing what a player
    /// would see at each step. Holds no game logic: it plays Unity's part (Play) and reads the screen.
    /// </summary>
    public static class Program
    {
        static string lastSplash, lastPopup;

        public static int Main(string[] args)
        {
            // A returning player (tutorial done) sees the home menu; --first-launch plays a first
            // launch instead (the intro, then the tutorial level).
            bool firstLaunch = Array.IndexOf(args, "--first-launch") >= 0;
            Play.Boot();
            if (!firstLaunch) Play.SetReturningPlayer();
            Console.WriteLine("[logo] scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            UnityEngine.Object.FindObjectOfType<LogoScene>().ShowSplash();
            Console.WriteLine("[splash] scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            bool ready = Play.Until(() => { Watch(); return Play.SplashText == "Tap to play"; }, 20f);
            Watch();
            if (!ready) return Fail("the splash never said \"Tap to play\"");

            // The server's message comes as a notice once its answer arrives; the player taps OK.
            Play.Until(() => ServerNotice() != null, 5f);
            Watch();
            var notice = ServerNotice();
            if (notice == null) return Fail("no message from the server");
            Console.WriteLine("[tap] OK");
            ((ButtonBase)SceneBuild.Get(notice, "yesBtn")).onClick.Invoke();
            Play.Frames(1);

            Console.WriteLine("[tap] play button");
            if (!Play.TapToPlay(20f)) return Fail("the home menu did not show");
            Play.Frames(3);
            Watch();
            Console.WriteLine("[game] scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            PrintHome();
            if (UnityEngine.Object.FindObjectOfType<CanvasIntro>() != null)
            {
                // A first launch: the intro slides play, then the game opens the tutorial level.
                if (!Play.Until(() => Global.Instance.GameState == GameState.Playing && UnityEngine.Object.FindObjectOfType<CanvasIntro>() == null, 20f))
                    return Fail("the intro did not lead to the tutorial");
                Play.Seconds(2f);
                var map = UnityEngine.Object.FindObjectOfType<TutorialMap>();
                Console.WriteLine("[tutorial] " + (map != null ? "level " + map.name + " loaded" : "no tutorial map") + ", game state " + Global.Instance.GameState);
            }
            return 0;
        }

        // Prints the splash text and any popup message when they change.
        static void Watch()
        {
            var t = Play.SplashText;
            if (!string.IsNullOrEmpty(t) && t != lastSplash && !t.StartsWith("Loading data.", StringComparison.Ordinal))
            {
                Console.WriteLine("[splash] " + t);
                lastSplash = t;
            }
            var frame = Popup.Instance != null ? Popup.Instance.CurrentFrame as ConfirmPopup : null;
            if (frame != null && frame.gameObject.activeInHierarchy)
            {
                var title = ((TMPro.TMP_Text)SceneBuild.Get(frame, "titleText")).text;
                var content = ((TMPro.TMP_Text)SceneBuild.Get(frame, "contentText")).text;
                string shown = string.IsNullOrEmpty(title) ? content : title + ": " + content;
                if (shown != lastPopup) Console.WriteLine("[popup] " + shown);
                lastPopup = shown;
            }
        }

        static ConfirmPopup ServerNotice()
        {
            var frame = Popup.Instance != null ? Popup.Instance.CurrentFrame as ConfirmPopup : null;
            return frame != null && frame.gameObject.activeInHierarchy ? frame : null;
        }

        static void PrintHome()
        {
            Console.WriteLine("[home] menu shown (game state " + Global.Instance.GameState + ", mode " + Global.Instance.GameMode + ")");
            foreach (var c in UnityEngine.Object.FindObjectsOfType<CurrencyInfo>())
            {
                var txt = (TMPro.TMP_Text)SceneBuild.Get(c, "txtValue");
                Console.WriteLine("[home] " + c.name + ": " + (txt != null ? txt.text : "?"));
            }
            // The story map shows the hero's icon on the current level's node.
            var map = Menu.Instance.MapSelection;
            var icon = (Transform)SceneBuild.Get(map, "characterIcon");
            var node = icon != null ? icon.GetComponentInParent<StoryMapNormalItem>() : null;
            if (node != null && node.data != null)
                Console.WriteLine("[home] story map: zone " + node.data.zone + ", level " + node.data.level + " (" + node.name + ")");
            else
                Console.WriteLine("[home] story map: no level selected");
            var cat = UnityEngine.Object.FindObjectOfType<NPCDialog>();
            if (cat != null) Console.WriteLine("[home] cat: " + ((TMPro.TMP_Text)SceneBuild.Get(cat, "_txtContent")).text);
            var open = Menu.Instance.CurrentFrame;
            if (open != null) Console.WriteLine("[home] open panel: " + open.GetType().Name);
            var intro = UnityEngine.Object.FindObjectOfType<CanvasIntro>();
            if (intro != null) Console.WriteLine("[home] intro shown (first launch)");
        }

        static int Fail(string why)
        {
            Console.WriteLine("[fail] " + why);
            return 1;
        }
    }
}
