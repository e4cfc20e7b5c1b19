using System;
using Sydelio.Common;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Plays Unity's part for the host and the tests: boots scene 0 and steps frames.
    /// </summary>
    public static class Play
    {
        public const float Frame = 1f / 30f;

        static string serverUrl;

        // A fresh run: clean engine and database, the game-server stand-in, the scenes, scene 0. A relaunch keeps
        // the device's PlayerPrefs and the servers' data.
        public static void Boot(bool relaunch = false)
        {
            Engine.Reset(relaunch);
            // A new process starts with no event listeners (the game's hub is static).
            ((System.Collections.IDictionary)typeof(EventDispatcher).GetField("listeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            if (!relaunch) Firebase.Database.FirebaseDatabase.Reset();
            if (serverUrl == null) serverUrl = GameServer.GameServerStandIn.Start();
            if (!relaunch) GameServer.GameServerStandIn.Reset();
            GooglePlayGames.PlayGamesLocalUser.Refuse = false;
            StaticParam.ServerAPI = serverUrl;
            StaticParam.GiftCodeAPI = serverUrl + GameServer.GameServerStandIn.GiftCodePath;
            StaticParam.TriggerAPI = serverUrl + GameServer.GameServerStandIn.TriggerPath;
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene((int)SceneDefined.Index.Logo);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Engine.Step(Frame);
        }

        public static void Seconds(float s)
        {
            Frames(Mathf.CeilToInt(s / Frame));
        }

        // Steps frames until cond holds (checked before each frame); false on time-out.
        public static bool Until(Func<bool> cond, float maxSeconds = 30f)
        {
            int max = Mathf.CeilToInt(maxSeconds / Frame);
            for (int i = 0; i < max; i++)
            {
                if (cond()) return true;
                Engine.Step(Frame);
            }
            return cond();
        }

        // The splash scene's loading text (TMP), or null outside the splash.
        public static string SplashText
        {
            get
            {
                var splash = UnityEngine.Object.FindObjectOfType<SplashScene>();
                if (splash == null) return null;
                var t = SceneBuild.Get(splash, "loadingText") as TMPro.TMP_Text;
                return t == null ? null : t.text;
            }
        }

        // What the logo animation calls at its end, then steps until the splash says "Tap to play".
        public static bool ToSplashReady(float maxSeconds = 30f)
        {
            var logo = UnityEngine.Object.FindObjectOfType<LogoScene>();
            if (logo == null) return false;
            logo.ShowSplash();
            return Until(() => SplashText == "Tap to play", maxSeconds);
        }

        // The home menu is shown: scene 2 active, Menu up, the UI root active.
        public static bool HomeShown
        {
            get
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != (int)SceneDefined.Index.Game) return false;
                if (Menu.Instance == null || !Menu.Instance.gameObject.activeInHierarchy) return false;
                return Global.Instance != null && Global.Instance.GameState == GameState.HomeUIs;
            }
        }

        // The splash's play button: its onClick (as a tap), then steps until the home menu shows.
        public static bool TapToPlay(float maxSeconds = 30f)
        {
            var splash = UnityEngine.Object.FindObjectOfType<SplashScene>();
            if (splash == null) return false;
            var btn = (UnityEngine.UI.Button)SceneBuild.Get(splash, "playBtn");
            if (!btn.interactable) return false;
            btn.onClick.Invoke();
            return Until(() => HomeShown, maxSeconds);
        }

        // Boot to the home menu. A returning player has finished the tutorial (so the home menu
        // shows, not the intro); otherwise the game runs as a first launch.
        public static bool ToHome(bool returningPlayer = true)
        {
            Boot();
            if (returningPlayer) SetReturningPlayer();
            return ToSplashReady() && TapToPlay();
        }

        // What a player who finished the tutorial has saved: the tutorial flag in the prefs, and the
        // same save in the cloud (a player without a cloud record is taken as new and reset).
        public static void SetReturningPlayer()
        {
            PrefData.PlayedTutorial = true;
            var save = PrefData.SaveLocalToCloud();
            var cloud = new Sydelio.CloudData.CloudData
            {
                aName = Social.localUser.userName,
                Data = new Sydelio.CloudData.CloudData.DataVersion { Version = new System.Collections.Generic.List<Sydelio.CloudData.UserData> { save } }
            };
            Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference.Child(Social.localUser.id).SetRawJsonValueAsync(JsonUtility.ToJson(cloud));
        }
    }
}
