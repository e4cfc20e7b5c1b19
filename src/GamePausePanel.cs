/*
 * Pauses play and shows the current level's missions, with replay, resume, home and settings
 * buttons. Show stops game time, closes an open settings panel and refreshes the mission rows. The
 * panel caches the zone and level it last built rows for, so reopening on the same level only
 * refreshes progress instead of respawning rows. Resume hands control to the resume panel through
 * MenuEndGame and does not restore time itself. Home and replay each go through a confirm popup
 * first.
 */
using Sydelio.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamePausePanel : MonoFrame
{

    #region Inspector Fields

    [SerializeField] private ButtonBase btnReplay;
    [SerializeField] private ButtonBase btnResume;
    [SerializeField] private ButtonBase btnHome;
    [SerializeField] private ButtonBase btnSetting;
    /// <summary>
    /// Settings panel opened from the pause screen; Show and Back close it before anything else.
    /// </summary>
    [SerializeField] private SettingPanel settingIngamePanel;

    [Header("Mission list")]
    [SerializeField] private RectTransform missionListContainer;
    [SerializeField] private GameObject missionItemPrefab;

    [SerializeField, Header("Countdown")] private TMPro.TMP_Text txtCount;

    #endregion

    #region Misc

    /// <summary>
    /// Mission definitions of the level whose rows are currently built.
    /// </summary>
    private List<SMMission> missions;
    /// <summary>
    /// One row per entry in missions, in the same order; refreshed in place while the level is
    /// unchanged.
    /// </summary>
    private List<MissionItem> misstionItems = new List<MissionItem>();

    /// <summary>
    /// -1 never matches a saved zone or level, so the first Show always builds the rows.
    /// </summary>
    private int currentZone = -1;
    private int currentLevel = -1;

    #endregion

    protected override void Start()
    {
        base.Start();
        btnReplay.onClick.AddListener(ShowReplayConfirm);
        btnResume.onClick.AddListener(Resume);
        btnHome.onClick.AddListener(ShowGoHomeConfirm);
        btnSetting.onClick.AddListener(ShowSetting);
    }

    public override void Show(object arrayData = null, bool animate = true)
    {
        base.Show(arrayData, animate);
        // Closes a settings panel left open from an earlier pause, so the pause view opens clean.
        if (settingIngamePanel.IsActive)
        {
            settingIngamePanel.Back(true);
        }
        this.UpdateMission();
        // Game time stays frozen until the resume panel sets the time scale back to 1.
        Time.timeScale = 0;
        // Replay is hidden in SpecialMode.
        btnReplay.gameObject.SetActive(Global.Instance.GameMode != GameMode.SpecialMode);
    }

    /// <summary>
    /// Always hides without animation, whatever the caller asks.
    /// </summary>
    public override void Hide(bool animated = true)
    {
        base.Hide(false);
    }

    /// <summary>
    /// Back closes settings if it is open; otherwise it resumes play.
    /// </summary>
    public override void Back(bool animate = true)
    {
        if (settingIngamePanel.IsActive)
        {
            settingIngamePanel.Back(true);
        }
        else
        {
            Resume();
        }
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }
    
    public void Resume()
    {
        MenuEndGame.Instance.ShowGameResumePanel();
    }

    private void ShowSetting()
    {
        settingIngamePanel.ShowIngame();
    }

    
    private void ShowGoHomeConfirm()
    {
        // GoHome runs only if the player confirms; null is passed as the second handler.
        Popup.Instance.ShowConfirmPopup(GoHome, null, "Are you sure?", "Go Home");
    }


    /// <summary>
    /// Closes every menu and popup before leaving, so no panel stays on screen over the next scene.
    /// </summary>
    private void GoHome()
    {
        MenuEndGame.Instance.HideAll();
        Popup.Instance.HideAll();
        GameManager.Instance.GoHome(false);
    }


    private void ShowReplayConfirm()
    {
        Popup.Instance.ShowConfirmPopup(Replay, null, "Are you sure?", "Replay");
    }


    /// <summary>
    /// Same sequence as GoHome, differing only in passing true to GameManager.GoHome.
    /// </summary>
    private void Replay()
    {
        MenuEndGame.Instance.HideAll();
        Popup.Instance.HideAll();
        GameManager.Instance.GoHome(true);
    }

    private void UpdateMission()
    {
        EnemyMode eMode = Global.Instance.EnemyMode;
        // Rows are rebuilt only when the saved zone or level differs from the cached pair.
        if (currentLevel != PrefData.CurrentLevel
                    || currentZone != PrefData.CurrentZone)
        {
            currentZone = PrefData.CurrentZone;
            currentLevel = PrefData.CurrentLevel;

            // Zone and level are 1-based, so zone 2 level 3 reads
            // ListMissionData[1].ListLevelMission[2].
            SMLevelMission sMLevelMission = DataManager.instance.MissionData.ListMissionData[PrefData.CurrentZone - 1].ListLevelMission[PrefData.CurrentLevel - 1];
            missions = sMLevelMission.ListMission;

            // init mission cell
            missionListContainer.ClearChilds();
            misstionItems.Clear();
            foreach (SMMission mission in missions)
            {
                GameObject item = missionItemPrefab.Spawn(missionListContainer);
                item.transform.localScale = Vector3.one;
                var misstionItem = item.GetComponent<MissionItem>();
                // false is passed as the progress flag of the quantity text.
                misstionItem.Init(mission, eMode, false);
                misstionItems.Add(misstionItem);
            }
        }
        else
        {
            foreach (var item in misstionItems)
            {
                // The enemy mode may have changed since the rows were built, so it is set before
                // the refresh.
                item.eMode = eMode;
                item.UpdateProgression(false);
            }
        }
        
    }

    IEnumerator SetUpMissionAnimation()
    {
        foreach (var cell in misstionItems)
        {
            cell.UpdateCurrentState();
            yield return new WaitForSeconds(0.3f);
        }
        yield return new WaitForSeconds(0.5f);
    }
}
