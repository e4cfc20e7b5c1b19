/*
 * Runs play sessions for one scene: entering each game mode behind a loading screen, spawning a
 * level prefab from Resources, placing the player and camera, and routing game over, revive,
 * replay and return home. Each public GoTo method shows the loading canvas and passes a private Go
 * method as its callback. That method starts SpawnMap, then resets the player, background, camera
 * and buttons. Mode and state are not stored here; the gameMode and gameState properties forward
 * to Global.Instance. While the state is Playing, Update keeps vertical camera follow in step with
 * the player and turns registered enemies on or off by their distance from the camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using Sydelio.CloudData;
using Sydelio.Common;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Scene singleton; other code reaches it through Instance, which Awake assigns.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header("---> Minimode defend <---")]
    public Transform TargetOfEnemy;

    /// <summary>
    /// Compared with PrefData.CurrentLevel to choose the boss music track over the normal in-game
    /// track.
    /// </summary>
    private const int MapBossLevel = 10;
    public static ScreenRatio ScreenRatio;
    public static GameManager Instance { get; private set; }

    [Header("---> Settings <---")] public GameSettingData SettingData;

    /// <summary>
    /// Holds no value of its own; reads and writes go through Global, so every other reader of
    /// Global sees the same mode.
    /// </summary>
    public GameMode gameMode
    {
        get => Global.Instance.GameMode;
        set => Global.Instance.SetGameMode(value);
    }

    public GameState gameState
    {
        get => Global.Instance.GameState;
        set => Global.Instance.SetGameState(value);
    }

    /// <summary>
    /// Set by SetInResult, cleared by ResetMap, ReplayAction and Revive.
    /// </summary>
    [SerializeField] private bool _isInResult = false;

    [Header("---> Camera <---")] [Space(10)]
    public Camera MainCamera;

    /// <summary>
    /// Half the visible width in world units, computed once in Start as aspect times orthographic
    /// size; for example 16:9 with size 5 gives about 8.89.
    /// </summary>
    public float camWidth;

    [Header("---> Game Layer <---")] public LayerMask _groundMask;
    public LayerMask _characterSwordMask;
    public LayerMask _characterMask;
    public LayerMask _enemyBodyMask;
    public LayerMask _deadZone;
    public LayerMask _enemyDamageMask;
    public LayerMask _ItemsMask;
    public LayerMask _TargetOfEnemy;

    [Header("---> Drop Areas <---")] public Transform DropItemsTran;
    public Transform CoinAreaTran;
    public Transform TextEffectAreaTran;

    [Header("---> Map Settings <---")] public MapInformation MapData;
    public Transform mapSpawnTrans;

    [Header("---> Character Refs <---")] public PlayerController playerController;
    public PlayerButtonController ButtonController;

    private int _textSortLayer = 0;

    [Header("---> UI <---")] public CanvasLoading CanvasLoading;
    public GameObject CanvasBossPrefab;

    /// <summary>
    /// Half-extents of the box around the camera inside which Update keeps registered enemies
    /// active.
    /// </summary>
    [Header("---> Active Enemy <---")] public float _xRange;
    public float _yRange;

    [Header("Background Manager")] [SerializeField]
    private BackgroundManager _backgroundManager;

    /// <summary>
    /// Only enemies passed to AddEnemyToList are culled by Update; ResetMap empties it for each new
    /// map.
    /// </summary>
    [NonSerialized] private List<Enemy> _enemiesList = new List<Enemy>();
    private GameObject currentMap;
    [HideInInspector] public bool IsUIBusy;
    private GameObject _backgroundIngame;

    /// <summary>
    /// Set as a side effect of the GetMapPath methods and returned by GetCurrentLevelName.
    /// </summary>
    private string _currentLevelName = string.Empty;
    private int _currentZone = 1;
    private int _currentLevel = 1;

    public int TutorialUIStep = 1;

    #region Go Game Mode

    public void GoToMiniModeGamePlay()
    {
        // The static Instance is needed on the next line, so the inspector-assigned canvas is
        // switched on first when Instance is still unset.
        if (CanvasLoading.Instance == null)
        {
            CanvasLoading.gameObject.SetActive(true);
        }

        CanvasLoading.Instance.LoadingIn(GoMiniGame);
    }

    /// <summary>
    /// Does not set gameMode or gameState, so SpawnMap's mode switch reads whatever mode Global
    /// already holds.
    /// </summary>
    private void GoMiniGame()
    {
        StartCoroutine(SpawnMap(GetMapPathMiniMode()));
        ShowHowToPlayMiniMode();
        ResetPlayer();
        _backgroundManager.UpdateIngameBackground();
        SetCameraFollow(true);
        ButtonController.Show();
        SoundManager.instance.PlayIngameBgm();
        PrefData.MiniModePlayedTimes++;
    }

    /// <summary>
    /// Besides building the path, this stores the level name and a level number per mini mode; for
    /// example MATRIX gives "Maps/Minimode/Level/Minimode_labyrinth" and level 2. Any other mode
    /// throws before the path is built.
    /// </summary>
    private string GetMapPathMiniMode()
    {
        switch (Menu.Instance.MinimodePanel.currentMode)
        {
            case MiniModeType.DEFEND:
                _currentLevelName = "Minimode_defend";
                _currentLevel = 1;
                break;
            case MiniModeType.MATRIX:
                _currentLevelName = "Minimode_labyrinth";
                _currentLevel = 2;
                break;
            case MiniModeType.JUMPQUEST:
                _currentLevel = 3;
                _currentLevelName = "Minimode_jump";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return $"Maps/Minimode/Level/{_currentLevelName}";
    }

    private void ShowHowToPlayMiniMode()
    {
        switch (Menu.Instance.MinimodePanel.currentMode)
        {
            case MiniModeType.DEFEND:
                Global.Instance.PrefabCache.HowToPlayPopupMiniModeCuisine.Spawn();
                break;
            case MiniModeType.MATRIX:
                Global.Instance.PrefabCache.HowToPlayPopupMiniModeSky.Spawn();
                break;
            case MiniModeType.JUMPQUEST:
                Global.Instance.PrefabCache.HowToPlayPopupMiniModeFrosty.Spawn();
                break;
        }
    }

    /// <summary>
    /// Saves items, coins and stats first, then adds this run's value to the season total for the
    /// active mini mode whether or not the run is won.
    /// </summary>
    private void OnGameOverMiniMode()
    {
        SaveDataIngame();
        var needTimeToPlay = 0;
        var currentValue = playerController.GetCurrentValue();
        switch (Menu.Instance.MinimodePanel.currentMode)
        {
            case MiniModeType.DEFEND:
                needTimeToPlay = DataManager.instance.CurrentSeason.Target1No;
                PrefData.AddCurrentSeasonAmount("TARGET1_AMOUNT", currentValue);
                break;
            case MiniModeType.MATRIX:
                needTimeToPlay = DataManager.instance.CurrentSeason.Target2No;
                PrefData.AddCurrentSeasonAmount("TARGET2_AMOUNT", currentValue);
                break;
            case MiniModeType.JUMPQUEST:
                needTimeToPlay = DataManager.instance.CurrentSeason.Target3No;
                PrefData.AddCurrentSeasonAmount("TARGET3_AMOUNT", currentValue);
                break;
        }

        // A win needs the value to reach the season target exactly or more; with a target of 20, a
        // value of 20 wins and 19 does not.
        var isWin = currentValue >= needTimeToPlay;
        MenuEndGame.Instance.ShowMiniResultPanel(isWin ? MiniResultPanel.ShowType.Complete : MiniResultPanel.ShowType.UnComplete);
    }

    public void GoToSpecialModeGamePlay(int indexMap)
    {
        if (CanvasLoading.Instance == null)
        {
            CanvasLoading.gameObject.SetActive(true);
        }

        CanvasLoading.Instance.LoadingIn(() => GoSpecialStory(indexMap));
    }

    /// <summary>
    /// Music is chosen from PrefData.CurrentLevel, not from indexMap.
    /// </summary>
    private void GoSpecialStory(int indexMap)
    {
        Instance.gameMode = GameMode.SpecialMode;
        StartCoroutine(SpawnMap(GetSpecialMapMode(indexMap)));
        ResetPlayer();
        _backgroundManager.UpdateIngameBackground();
        SetCameraFollow(true);
        ButtonController.Show();
        gameState = GameState.Playing;

        var currentLevel = PrefData.CurrentLevel;
        if (currentLevel == MapBossLevel) SoundManager.instance.PlayIngameBossBgm();
        else SoundManager.instance.PlayIngameBgm();
    }

    /// <summary>
    /// The UI receives the stored _currentZone with zoneMap as its level argument. The path uses
    /// zoneMap twice, so 3 gives "Maps/Zone3/Level/level_story_3".
    /// </summary>
    private string GetSpecialMapMode(int zoneMap)
    {
        MenuEndGame.Instance.IngamePanel.SetupStoryModeUI(_currentZone, zoneMap);

        _currentLevelName = $"level_story_{zoneMap}";
        return $"Maps/Zone{zoneMap}/Level/{_currentLevelName}";
    }

    public void GoToStoryModeGamePlay()
    {
        if (CanvasLoading.Instance == null)
        {
            CanvasLoading.gameObject.SetActive(true);
        }

        CanvasLoading.Instance.LoadingIn(GoStory);
    }

    private void GoStory()
    {
        Instance.gameMode = GameMode.NormalMode;
        StartCoroutine(SpawnMap(GetMapPathStoryMode()));
        ResetPlayer();
        _backgroundManager.UpdateIngameBackground();
        SetCameraFollow(true);
        ButtonController.Show();
        gameState = GameState.Playing;
        
        var currentLevel = PrefData.CurrentLevel;
        if (currentLevel == MapBossLevel) SoundManager.instance.PlayIngameBossBgm();
        else SoundManager.instance.PlayIngameBgm();
    }

    /// <summary>
    /// Zone and level come from saved progress; zone 2, level 5 gives "Maps/Zone2/Level/level2-5".
    /// The zone is kept in _currentZone, while _currentLevel is left unchanged.
    /// </summary>
    private string GetMapPathStoryMode()
    {
        _currentZone = PrefData.CurrentZone;
        var currentLevel = PrefData.CurrentLevel;
        MenuEndGame.Instance.IngamePanel.SetupStoryModeUI(_currentZone, currentLevel);

        _currentLevelName = $"level{_currentZone}-{currentLevel}";
        return $"Maps/Zone{_currentZone}/Level/{_currentLevelName}";
    }

    /// <summary>
    /// Mission lists are indexed from zero while saved zone and level start at 1, hence the minus
    /// ones. Each call adds this run's totals to the stored amounts again. An unknown mission type
    /// throws before SaveAllMissionData, so earlier updates in the loop are not saved.
    /// </summary>
    public void UpdateMissionData()
    {
        foreach (var data in DataManager.instance.MissionData.ListMissionData[PrefData.CurrentZone - 1]
                     .ListLevelMission[PrefData.CurrentLevel - 1].ListMission)
        {
            var mode = Global.Instance.EnemyMode;
            // Progress is tracked separately per enemy mode, and missions already completed in
            // that mode are left unchanged.
            if (data.IsCompletedMission(mode)) continue;
            switch (data.Type)
            {
                case SMMissionType.Collection:
                    var mat = playerController.collectedDropItems.Find(d => d.Id == data.TargetId);
                    if (mat != null) data.SetCurrentAmount(mode, data.GetCurrentAmount(mode) + mat.Count);
                    break;
                case SMMissionType.Kill:
                    var stats = GameStats.instance.GetEnemyStat();
                    // Every stat entry with the target id is added, so duplicate ids are summed.
                    foreach (var s in stats)
                    {
                        if (s.id == data.TargetId) data.SetCurrentAmount(mode, data.GetCurrentAmount(mode) + s.count);
                    }

                    break;
                case SMMissionType.Discovery:
                    // Discovery is a flag; it is set to 1 rather than added to.
                    if (playerController.EnteredDoor) data.SetCurrentAmount(mode, 1);
                    break;
                case SMMissionType.Coin:
                    data.SetCurrentAmount(mode, data.GetCurrentAmount(mode) + playerController.GetIntCoinTotal());
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        DataManager.instance.SaveAllMissionData();
    }

    #endregion

    /// <summary>
    /// Rebuilds the list if it is missing. Enemies with id E1X are never added, so Update never
    /// activates or deactivates them.
    /// </summary>
    public void AddEnemyToList(Enemy enemy)
    {
        if (_enemiesList == null)
        {
            _enemiesList = new List<Enemy>();
        }

        if (enemy.id != EnemyTypeID.E1X)
        {
            _enemiesList.Add(enemy);
        }
    }

    public void GoTutorialGamePlay()
    {
        if (CanvasLoading.Instance == null)
        {
            CanvasLoading.gameObject.SetActive(true);
        }

        CanvasLoading.Instance.LoadingIn(GoTutorial);
    }

    /// <summary>
    /// Unlike GoStory, this neither sets gameState to Playing nor sets the mode; Update's culling
    /// and vertical follow run only once some other code sets Playing.
    /// </summary>
    void GoTutorial()
    {
        StartCoroutine(SpawnMap(GetMapPathTutorial()));
        ResetPlayer();
        _backgroundManager.UpdateIngameBackground();
        SetCameraFollow(true);
        ButtonController.Show();
        SoundManager.instance.PlayIngameBgm();
    }

    private string GetMapPathTutorial()
    {
        _currentLevelName = "level-tutorial";
        MenuEndGame.Instance.IngamePanel.SetupTutorialModeUI();

        return $"Maps/Tutorial/{_currentLevelName}";
    }


    /// <summary>
    /// The check reads the stored value before assigning. Once it reaches 32766, the next set
    /// writes 0 and drops the passed value; for example stored 32766, set 32767 gives 0. A single
    /// set can still store a value above that limit, and the reset then happens on the following
    /// set.
    /// </summary>
    public int TextSortLayer
    {
        get => _textSortLayer;
        set
        {
            if (_textSortLayer >= Int16.MaxValue - 1)
            {
                _textSortLayer = 0;
                return;
            }

            if (_textSortLayer != value)
            {
                _textSortLayer = value;
            }
        }
    }

    /// <summary>
    /// Looks the component up on every access; currentMap must already hold a spawned map.
    /// </summary>
    public MapManager CurrentMapManager => currentMap.GetComponent<MapManager>();

    public int CurrentZone => _currentZone;

    public int CurrentLevel => _currentLevel;

    public void SetCameraGray(bool enable)
    {
        var s = MainCamera.GetComponent<CameraFilterPack_Color_BrightContrastSaturation>();
        s.enabled = enable;
    }

    /// <summary>
    /// Instance is assigned before gameState is set, though that setter only reaches Global. A
    /// player who has not finished the tutorial starts in Tutorial mode with the intro canvas
    /// spawned under this object's parent.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        Instance.gameState = GameState.HomeUIs;
        Application.targetFrameRate = 60;
        SetCameraGray(false);
        if (!PrefData.PlayedTutorial)
        {
            Global.Instance.SetGameMode(GameMode.Tutorial);
            Global.Instance.PrefabCache.CanvasIntro.Spawn(transform.parent);
        }
        else
        {
            Global.Instance.SetGameMode(GameMode.NormalMode);
        }

        PrefData.OpenTimes++;
    }

    /// <summary>
    /// Camera follow is turned off here, which also moves the camera to (0, 0, -10) for the home
    /// screens.
    /// </summary>
    private void Start()
    {
        ProCamera2DTransitionsFX.Instance.TransitionEnter();
        camWidth = MainCamera.aspect * MainCamera.orthographicSize;
        SetCameraFollow(false);
        gameState = GameState.HomeUIs;
        playerController.Init(this);
    }

    private void Update()
    {
        if (gameState == GameState.Playing)
        {
            FollowCamera();
            if (_enemiesList != null)
                foreach (var enemy in _enemiesList)
                {
                    // Frozen and dead enemies are skipped, so they keep whatever active state they
                    // had when frozen or killed. Null or destroyed entries stay in the list and are
                    // skipped on every frame.
                    if (enemy == null || enemy.gameObject.isDestroyed() || enemy.IsFreezed || enemy.IsDead()) continue;
                    var enemyPos = enemy.transform.position;
                    var camPos = MainCamera.transform.position;
                    // Absolute values are compared, not the distance between positions, so an
                    // enemy at x = -10 and a camera at x = 10 give a difference of 0 and count as
                    // in range.
                    if (Mathf.Abs(Mathf.Abs(enemyPos.x) - Mathf.Abs(camPos.x)) < _xRange
                        && Mathf.Abs(Mathf.Abs(enemyPos.y) - Mathf.Abs(camPos.y)) < _yRange)
                    {
                        if (!enemy.gameObject.activeSelf)
                        {
                            enemy.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (enemy.gameObject.activeSelf)
                        {
                            enemy.gameObject.SetActive(false);
                        }
                    }
                }
        }
    }

    /// <summary>
    /// Vertical follow is on when the player is grounded and almost still vertically (|vy| &lt;
    /// 0.1), or when the player is at least 3.5 units above or below the camera. During a jump that
    /// stays within 3.5 units the camera holds its height; a player 4 units off turns follow back
    /// on mid-air.
    /// </summary>
    void FollowCamera()
    {
        if ((playerController._isGrounded && Math.Abs(playerController.PlayerRigidbody.velocity.y) < 0.1f)
            || Mathf.Abs(playerController.transform.position.y -
                         MainCamera.transform.position.y) >= 3.5f)
        {
            ProCamera2D.Instance.FollowVertical = true;
            ProCamera2D.Instance.VerticalFollowSmoothness = SettingData.CamSetting.FollowYSmoothness;
        }
        else
        {
            ProCamera2D.Instance.FollowVertical = false;
        }
    }

    #region Get & Set Functions

    public void SaveDataIngame()
    {
        playerController.SaveItemsAndCoins();
        GameStats.instance.SaveStats();
    }

    public void SetInResult(bool flag)
    {
        _isInResult = flag;
    }

    public bool GetInResult()
    {
        return _isInResult;
    }

    #endregion

    /// <summary>
    /// A new run puts the player at the map's StartPoint child, or at (-3.15, -3.25) when none is
    /// found, and resets the revive count to 0. A revive instead puts the player back at posDie and
    /// keeps the count, so ShowGameOver can limit further revives.
    /// </summary>
    public void ResetPlayer(bool revive = false, int hpPercent = 100)
    {
        if (!playerController.gameObject || !playerController.gameObject.activeSelf)
            playerController.gameObject.SetActive(true);
        ButtonController.Reset();
        ButtonController.Show();
        // Works only if SpawnMap has already instantiated the map; callers start SpawnMap just
        // before this.
        var startPoint = currentMap != null ? currentMap.transform.Find("StartPoint")?.gameObject : null;
        if (!revive)
        {
            playerController.SetLimitPosition(false, 0, 100);
            StaticParam.CountRevive = 0;
            playerController.transform.position =
                startPoint ? startPoint.transform.position : new Vector3(-3.15f, -3.25f, 0);
        }
        else
        {
            playerController.transform.position = playerController.posDie;
        }

        playerController.Reset(revive, hpPercent);
    }

    public CanvasBossAppear SpawnBossCanvas()
    {
        var boss = CanvasBossPrefab.Spawn(transform.parent).GetComponent<CanvasBossAppear>();
        return boss;
    }

    public void DelayClick()
    {
        StartCoroutine(SetUIBusy());
    }

    /// <summary>
    /// The wait uses real time, so it ignores Time.timeScale. Calls that overlap do not extend it:
    /// calls at 0 s and 0.5 s clear the flag at 0.8 s.
    /// </summary>
    IEnumerator SetUIBusy()
    {
        IsUIBusy = true;
        yield return new WaitForSecondsRealtime(0.8f);
        IsUIBusy = false;
    }

    #region [Shorthand Methods]

    public string GetCurrentLevelName()
    {
        return _currentLevelName;
    }

    #endregion [Shorthand Methods]
    #region Camera Functions

    /// <summary>
    /// Turning follow off also snaps the camera to (0, 0, -10), and turning it on resets
    /// ProCamera2D's state.
    /// </summary>
    public void SetCameraFollow(bool follow)
    {
        ProCamera2D.Instance.FollowVertical = follow;
        ProCamera2D.Instance.FollowHorizontal = follow;
        if (!follow)
            MainCamera.transform.position = new Vector3(0f, 0f, -10);
        else
            ProCamera2D.Instance.Reset();
    }

    public void ShakeCamera(int level)
    {
    }

    #endregion Camera Functions

    public void ShakeCameraLoop()
    {
        ShakeCamera();
    }

    public void ShakeCamera()
    {
    }

    public void ResetCameraPosition()
    {
        ProCamera2D.Instance.Reset();
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame. MapData is cleared, so Revive's boss
    /// check finds no boss after a reset.
    /// </summary>
    public void ResetMap()
    {
        //Destroy current map
        if (currentMap) Destroy(currentMap);
        this.MapData = null;
        //Clear drops
        if (DropItemsTran) DropItemsTran.ClearChilds();
        if (CoinAreaTran) CoinAreaTran.ClearChilds();
        TextEffectAreaTran.ClearChilds();
        _enemiesList.Clear();
        SetInResult(false);
    }

    /// <summary>
    /// When started with StartCoroutine, everything up to the first yield runs inside the caller's
    /// call. Because of this, currentMap and MapData are set before the caller's next line, such as
    /// ResetPlayer, runs. A missing prefab sends the player home, hides the loading screen and ends
    /// the coroutine.
    /// </summary>
    public IEnumerator SpawnMap(string path)
    {
        if (currentMap) Destroy(currentMap);
        if (mapSpawnTrans) mapSpawnTrans.ClearChilds();
        if (DropItemsTran) DropItemsTran.ClearChilds();
        if (CoinAreaTran) CoinAreaTran.ClearChilds();
        if (TextEffectAreaTran) TextEffectAreaTran.ClearChilds();
        // So spawn nay la gameplay
        MenuEndGame.Instance.ShowIngamePanel();
        // Set boss hp bar to false on loading map
        MenuEndGame.Instance.IngamePanel.BossHPBar.gameObject.SetActive(false);
        var map = Resources.Load<GameObject>(path);
        if (map == null)
        {
            Debug.LogError("Map not found! Return Home Scene");
            Global.Instance.GoHomeScene(false);
            CanvasLoading.Instance.LoadingOut();
            yield break;
        }

        // Instantiated under mapSpawnTrans and then moved to the world origin, whatever that
        // parent's position is.
        currentMap = Instantiate(map, mapSpawnTrans);
        currentMap.transform.position = Vector3.zero;
        currentMap.SetActive(true);
        //Load Map Data
        var mapData = CurrentMapManager;
        if (mapData)
        {
            MapData = mapData.MapInfo;
            mapData.LoadMapPrefabs();
        }

        // Only mini mode needs extra UI here; story and special setup is done by the GetMapPath
        // methods before this coroutine starts.
        switch (gameMode)
        {
            case GameMode.Tutorial:
            case GameMode.NormalMode:
                break;
            case GameMode.MiniMode:
                MenuEndGame.Instance.IngamePanel.SetupMiniModeUI();
                break;
        }

        // currentMap was just assigned, so this mainly moves the remaining steps out of the
        // caller's call and onto a later frame.
        yield return new WaitUntil(() => currentMap != null);

        _backgroundManager.UpdateIngameBackground();

        // Frees assets that are no longer referenced, such as the previous map's, then forces a
        // managed garbage collection.
        Resources.UnloadUnusedAssets();
         GC.Collect();

        // A boss map shows its boss's appearance, then the boss enters.
        if (MapData != null && MapData.Boss) yield return SpawnBossCanvas().ShowBoss(MapData.Boss.GetComponent<Boss>());
    }

    void OnApplicationFocus(bool hasFocus)
    {
        Utilities.Log($"Application focus {hasFocus}");
    }
    /// <summary>
    /// Play auto-pauses only when going to the background during normal play, outside the tutorial
    /// and special mode, and with the loading canvas hidden. The cloud-save branch does not check
    /// pauseStatus, so it also runs when the app resumes while on the home screens.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        Utilities.Log($"Application pause {pauseStatus}");
        Global.Instance.TrackingSession();
        if (pauseStatus && gameState == GameState.Playing && gameMode != GameMode.Tutorial &&
            gameMode != GameMode.SpecialMode && !CanvasLoading.Instance.gameObject.activeSelf)
        {
            Pause();
        }else if (gameState == GameState.HomeUIs && PrefData.HasDataVersion && PrefData.PlayedTutorial)
        {
            CloudManager.Instance.SaveDataToCloud(false, false);
        }
    }

    /// <summary>
    /// Uses the same conditions as the pause handler: a data version and a finished tutorial.
    /// </summary>
    void OnApplicationQuit()
    {
        if (PrefData.HasDataVersion && PrefData.PlayedTutorial)
        {
            CloudManager.Instance.SaveDataToCloud(false, false);
        }

        Utilities.Log($"Application ending after {Time.time} seconds");
    }

    public void ResumeGame()
    {
        StartCoroutine(PauseWaitResume(3));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time. Scaling the wait by the same tiny timeScale keeps it near
    /// pauseDelay real seconds: 3 × 1e-7 scaled seconds, advancing at 1e-7 per real second, is
    /// about 3 real seconds with the game almost frozen.
    /// </summary>
    IEnumerator PauseWaitResume(float pauseDelay)
    {
        Time.timeScale = 0.0000001f;
        yield return new WaitForSeconds(pauseDelay * Time.timeScale);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Only changes the panel and state; Time.timeScale is left as it is, and GoHome, ShowGameOver
    /// and Replay set it back to 1.
    /// </summary>
    public void Pause()
    {
        if (gameMode == GameMode.MiniMode)
        {
            MenuEndGame.Instance.ShowMiniResultPanel(MiniResultPanel.ShowType.Pause);
            gameState = GameState.Pausing;
        }
        else
        {
            MenuEndGame.Instance.ShowPausePanel();
            gameState = GameState.Pausing;
        }
    }

    public void ShowHowToPlay()
    {
        switch (gameMode)
        {
            case GameMode.MiniMode:
                ShowHowToPlayMiniMode();
                break;
        }
    }

    /// <summary>
    /// The time scale is restored first in case the game was paused or frozen. The equipment panel
    /// and the ON_GO_HOME event happen right away, while the loading screen is still closing in,
    /// not after GoHomeAction runs.
    /// </summary>
    public void GoHome(bool showPrebattle = false)
    {
        Time.timeScale = 1;
        Instance.CanvasLoading.LoadingIn(() => GoHomeAction(showPrebattle));
        if (showPrebattle && Global.Instance.GameMode == GameMode.NormalMode)
        {
            Menu.Instance.ShowEquipmentPanel(Menu.Instance.MapSelection.GetMapNormalItem(PrefData.CurrentZone,
                PrefData.CurrentLevel));
        }
        EventDispatcher.Dispatch(GlobalEvent.ON_GO_HOME);
    }

    /// <summary>
    /// The player is hidden before the map is destroyed. State becomes HomeUIs, so Update stops
    /// culling and following.
    /// </summary>
    void GoHomeAction(bool showPrebattle)
    {
        Instance.CanvasLoading.nextUI = CanvasLoading.LoadingNext.Home;
        playerController.gameObject.SetActive(false);
        ResetMap();
        SetCameraFollow(false);
        Instance.gameState = GameState.HomeUIs;
        ButtonController.Hide();
        Resources.UnloadUnusedAssets();
        Global.Instance.GoHomeScene(showPrebattle);
    }

    /// <summary>
    /// In non-mini modes, a revive is offered when none has been used, or when one has been used
    /// and at least 15 gems are held. For example a count of 1 with 14 gems shows game over, and a
    /// count of 2 always does.
    /// </summary>
    public void ShowGameOver()
    {
        ButtonController.Hide();
        Time.timeScale = 1;
        switch (gameMode)
        {
            case GameMode.MiniMode:
                // Mini mode GameOver
                OnGameOverMiniMode();
                break;
            default:
                if (StaticParam.CountRevive == 0 ||
                    (StaticParam.CountRevive == 1 &&
                     PrefData.CurrentGem >= 15))
                {
                    MenuEndGame.Instance.ShowGameRevivePanel();
                }
                else
                {
                    MenuEndGame.Instance.ShowGameOverPanel();
                }
                break;
        }
    }

    public void Replay()
    {
        Time.timeScale = 1;
        CanvasLoading.Instance.LoadingIn(ReplayAction);
        EventDispatcher.Dispatch(GlobalEvent.ON_GAME_RESUME);
    }

    /// <summary>
    /// Any mode other than MiniMode replays the story level from saved zone and level, including
    /// special and tutorial runs. ResetMap empties the enemy list before the new map registers its
    /// enemies.
    /// </summary>
    void ReplayAction()
    {
        playerController.gameObject.SetActive(false);
        _isInResult = false;
        ResetMap();
        StartCoroutine(gameMode == GameMode.MiniMode ? SpawnMap(GetMapPathMiniMode()) : SpawnMap(GetMapPathStoryMode()));
        ResetPlayer();
        SetCameraFollow(true);
        ResetCameraPosition();
        gameState = GameState.Playing;
    }

    /// <summary>
    /// The player is switched off and then back on through ResetPlayer, placed at the death
    /// position. Passing allowCountRevive as false leaves the count alone, so that revive does not
    /// use up the allowance ShowGameOver checks.
    /// </summary>
    public void Revive(int hpPercent = 100, bool allowCountRevive = true)
    {
        playerController.gameObject.SetActive(false);
        ResetPlayer(true, hpPercent);
        if (allowCountRevive)
        {
            StaticParam.CountRevive++;
        }

        SetCameraFollow(true);
        ResetCameraPosition();
        if (MapData != null && MapData.Boss)
        {
            // The boss is notified only when the current map data names a boss object that carries
            // a Boss component.
            var boss = MapData.Boss.GetComponent<Boss>();
            if (boss)
            {
                MapData.Boss.GetComponent<Boss>().OnRevivalSuccess();
            }
        }

        gameState = GameState.Playing;
        SetInResult(false);
        EventDispatcher.Dispatch("OnGameRevival");
    }
}
