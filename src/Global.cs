/*
 * Persistent singleton that holds the current game state, game mode, enemy mode and chosen zone,
 * and switches between the home UI and gameplay by toggling two tagged root objects and zooming
 * the camera. Init or Awake sets up the single instance. LoadVariables must run before GoHomeScene
 * or GoGameScene, because both use the cached objects and camera. It also decides when the rating
 * popup may appear and adds play time to stored totals.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Sydelio.Common;
using UnityEngine;

public class Global : MonoBehaviour
{
    /// <summary>
    /// Flags that other code sets when notable events happen; any one set flag makes ShowRate
    /// eligible, and ResetAllConditionRate clears them all once a popup is shown or suppressed.
    /// </summary>
    public struct RateCondition
    {
        public bool RateMailBoxL3;

        public bool RateDoneStoryMap;

        public bool RateDoneBoss;

        public bool RateCraftedWeapon;

        public bool RateUpgradedWOrC;

        public bool RateFirstOpenChest34;

        public bool RateReceiptDaily28;

        public void ResetAllConditionRate()
        {
            RateMailBoxL3 = false;
            RateDoneStoryMap = false;
            RateDoneBoss = false;
            RateCraftedWeapon = false;
            RateUpgradedWOrC = false;
            RateFirstOpenChest34 = false;
            RateReceiptDaily28 = false;
        }

        public bool RateAnyConditionSatify
        {
            get
            {
                // True when any of the seven flags is set; RateReceiptDaily28 decides the result
                // only when the first six are all false.
                if (!RateMailBoxL3 && !RateDoneStoryMap && !RateDoneBoss && !RateCraftedWeapon && !RateUpgradedWOrC && !RateFirstOpenChest34)
                {
                    return RateReceiptDaily28;
                }
                return true;
            }
        }
    }

    public SpriteCache SpriteCache;

    public PrefabCache PrefabCache;

    public GameConfig GameConfig;

    private GameObject ingameObj;

    private GameObject uiObj;

    private ProCamera2D camera;

    public ZoneName zoneClicked;

    /// <summary>
    /// Because this is a mutable struct held in a field, calls such as
    /// rateCondt.ResetAllConditionRate() change this stored value in place.
    /// </summary>
    public RateCondition rateCondt = default(RateCondition);

    public ScreenRatio ScreenRatio { get; private set; }

    public GameState GameState { get; private set; }

    public GameMode GameMode { get; private set; }

    public EnemyMode EnemyMode { get; private set; }

    public float GameFocusTotalTime { get; private set; }

    public static Global Instance { get; private set; }

    /// <summary>
    /// Does nothing if an instance already exists; otherwise hosts the component on a new
    /// GameObject named Global.
    /// </summary>
    public static void Init()
    {
        if (Instance != null)
        {
            return;
        }
        Instance = new GameObject("Global").AddComponent<Global>();
        Instance.InitData();
    }

    /// <summary>
    /// Only the first instance to wake claims the singleton; any later copy leaves Instance
    /// unchanged but still resets its own focus timer.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            InitData();
        }
        GameFocusTotalTime = 0f;
    }

    private void InitData()
    {
        ScreenRatio = Utilities.GetRatio();
        SetGameMode(GameMode.NormalMode);
        // Keeps the object across scene loads so that mode, state and rate flags carry over.
        Object.DontDestroyOnLoad(base.gameObject);
    }

    /// <summary>
    /// GameFocusTotalTime is a timestamp of the last mark, not a total. Example: mark at 100 s and
    /// Time.time at 160 s adds 60 to the stored total, then moves the mark to 160.
    /// </summary>
    public void TrackingSession()
    {
        float num = Time.time - GameFocusTotalTime;
        PrefData.TrackingPlayTotalTime += num;
        Tracking.TrackingSession();
        GameFocusTotalTime = Time.time;
    }

    /// <summary>
    /// Caches the objects tagged Ingame and UI and the camera component on GameManager's main
    /// camera; this must run after they exist in the loaded scene.
    /// </summary>
    public void LoadVariables()
    {
        ingameObj = GameObject.FindGameObjectWithTag("Ingame");
        uiObj = GameObject.FindGameObjectWithTag("UI");
        camera = GameManager.Instance.MainCamera.GetComponent<ProCamera2D>();
    }

    /// <summary>
    /// Assigns only when the value changes; there are no other side effects.
    /// </summary>
    public void SetGameState(GameState state)
    {
        if (state != GameState)
        {
            GameState = state;
        }
    }

    /// <summary>
    /// The stored zone is read later by GoGameScene to start special mode and to use up one of that
    /// zone's remaining plays.
    /// </summary>
    public void SetSpecialMode(ZoneName indexZone)
    {
        zoneClicked = indexZone;
        SetGameMode(GameMode.SpecialMode);
    }

    public void SetGameMode(GameMode mode)
    {
        if (mode != GameMode)
        {
            GameMode = mode;
        }
    }

    public void SetEnemyMode(EnemyMode mode)
    {
        if (mode != EnemyMode)
        {
            EnemyMode = mode;
        }
    }

    public void QuitGame()
    {
        TrackingSession();
        Application.Quit();
    }

    /// <summary>
    /// Switches the music, shows the UI root, hides the gameplay root and eases the camera size to
    /// 9.6 over 0.1 s. The rate popup is considered only when no prebattle screen is requested or
    /// the mode is special.
    /// </summary>
    public void GoHomeScene(bool showPrebattle)
    {
        SoundManager.instance.StopIngameBgm();
        SoundManager.instance.PlayLobbyBgm();
        SetGameState(GameState.HomeUIs);
        uiObj.SetActive(true);
        ingameObj.SetActive(false);
        camera.UpdateScreenSize(9.6f, 0.1f, EaseType.EaseIn);
        if (DataManager.instance)
        {
            DataManager.instance.FetchNewMessage();
        }
        if (!showPrebattle || GameMode == GameMode.SpecialMode)
        {
            ShowRate();
        }
        EventDispatcher.Dispatch(EventKey.OnUpdateAchievement);
    }

    /// <summary>
    /// Eases the camera to 6.5, then starts play for the current mode. flag is set for normal, mini
    /// and any unlisted mode, and only those modes dispatch UpdateMapCompleted. Special mode also
    /// uses up one play of zoneClicked.
    /// </summary>
    public void GoGameScene()
    {
        SetGameState(GameState.Playing);
        camera.UpdateScreenSize(6.5f, 0.1f, EaseType.EaseOut);
        bool flag = false;
        switch (GameMode)
        {
            case GameMode.NormalMode:
                GameManager.Instance.GoToStoryModeGamePlay();
                flag = true;
                break;
            case GameMode.SpecialMode:
                GameManager.Instance.GoToSpecialModeGamePlay((int)zoneClicked);
                PrefData.MinusPlaySpecialTimes(zoneClicked);
                break;
            case GameMode.MiniMode:
                GameManager.Instance.GoToMiniModeGamePlay();
                flag = true;
                break;
            case GameMode.Tutorial:
                GameManager.Instance.GoTutorialGamePlay();
                break;
            default:
                GameManager.Instance.GoToStoryModeGamePlay();
                flag = true;
                break;
        }
        uiObj.SetActive(false);
        ingameObj.SetActive(true);
        // Runs after the gameplay root has been activated.
        Singleton<SpecCharacterManager>.Instance.Init();
        if (flag)
        {
            EventDispatcher.Dispatch(EventKey.UpdateMapCompleted);
        }
    }

    public void GoGameScene(GameMode mode)
    {
        SetGameMode(mode);
        GoGameScene();
    }

    public void ShowRate()
    {
        // Units are whatever RatePopup.GetTimeFromLastShowToNow returns; the threshold is 14 of
        // them.
        float timeFromLastShowToNow = RatePopup.GetTimeFromLastShowToNow();
        if (timeFromLastShowToNow > 14f)
        {
            // All conditions must hold: the mode is not normal, both menus exist and show no
            // frame, the network is up, rating is not done, fewer than 3 shows so far, showing is
            // allowed, and at least one rate flag is set. If any fails, nothing changes.
            if (GameMode != GameMode.NormalMode && Menu.Instance != null && Popup.Instance != null && Utilities.IsNetworkAvailable() && !Menu.Instance.AnyFrameActive() && !Popup.Instance.AnyFrameActive() && !PrefData.RatePopupDone && PrefData.ShowRatePopupTimes < 3 && PrefData.CanShowRatePopup && rateCondt.RateAnyConditionSatify)
            {
                // Records the show count, time and level, and blocks further shows until
                // CanShowRatePopup is set true again.
                PrefData.ShowRatePopupTimes++;
                PrefData.LastShowRate = Utilities.GetCurrentUnixTime();
                PrefData.LastShowRateCurrentLevel = PrefData.CurrentLevel;
                PrefData.CanShowRatePopup = false;
                rateCondt.ResetAllConditionRate();
                Popup.Instance.ShowPopup<RatePopup>(Popup.Instance.RatePopup.gameObject, null, null, true);
            }
        }
        else
        {
            // A call made too soon after the last show disables the popup and discards the
            // gathered conditions.
            PrefData.CanShowRatePopup = false;
            rateCondt.ResetAllConditionRate();
        }
    }
}
