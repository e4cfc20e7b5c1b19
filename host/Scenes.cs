using Com.LuisPedroFonseca.ProCamera2D;
using Sydelio.CloudData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scenes, built in code with the game's own classes (SceneDefined.Index: Logo 0, Splash 1,
    /// Game 2). Each builder makes the scene's objects and sets their inspector fields; Awake and
    /// OnEnable run after it returns.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            UnityEngine.SceneManagement.SceneManager.Register((int)SceneDefined.Index.Logo, "Logo", BuildLogo);
            UnityEngine.SceneManagement.SceneManager.Register((int)SceneDefined.Index.Splash, "Splash", BuildSplash);
            UnityEngine.SceneManagement.SceneManager.Register((int)SceneDefined.Index.Game, "NewGameScene", BuildGame);
        }

        static Camera MakeCamera(string name)
        {
            var cam = new GameObject(name).AddComponent<Camera>();
            cam.gameObject.tag = "MainCamera";
            return cam;
        }

        static void BuildLogo()
        {
            MakeCamera("Main Camera");
            new GameObject("LogoScene").AddComponent<LogoScene>();
        }

        static void BuildSplash()
        {
            var cam = MakeCamera("Main Camera");
            cam.gameObject.AddComponent<ProCamera2D>();
            cam.gameObject.AddComponent<ProCamera2DTransitionsFX>();

            var global = new GameObject("Global").AddComponent<Global>();
            global.GameConfig = SceneBuild.Asset<GameConfig>();
            global.SpriteCache = Sprites.MakeSpriteCache();
            global.PrefabCache = Prefabs.MakePrefabCache();
            Maps.Register(global.PrefabCache);

            var data = SceneBuild.Make<DataManager>("DataManager");
            data.WeaponEquipAssetData = SceneBuild.Assets<WeaponEquipAsset>();

            new GameObject("GameCenter").AddComponent<GameCenter>();
            new GameObject("CloudManager").AddComponent<CloudManager>();
            // The sound banks (sword combo and hit clips) hold their clips, blank here.
            var sound = SceneBuild.Make<SoundManager>("SoundManager");
            SceneBuild.Set(sound, "S1", new[] { new AudioClip(), new AudioClip(), new AudioClip() });
            SceneBuild.Set(sound, "hitClips", new[] { new AudioClip(), new AudioClip() });
            // The music the scene holds (blank clips).
            foreach (var bgm in new[] { "lobbyBgm", "ingameBgm", "ingameBossBgm" }) ((AudioClipInfor)SceneBuild.Get(sound, bgm)).Clip = new AudioClip();

            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            SceneBuild.Make<SplashScene>("SplashScene", canvas.transform);

            var popup = SceneBuild.Make<Popup>("Popup");
            popup.gameObject.AddComponent<Canvas>();
            // The rate popup's five stars, one star to five.
            var stars = (MyToggle[])SceneBuild.Get(popup.RatePopup, "stars");
            for (int i = 0; i < stars.Length; i++) stars[i].Index = i;
            SceneBuild.Make<LoadingIcon>("LoadingIcon");
            SceneBuild.Make<NotificationText>("NotificationText");
        }
    }
}
