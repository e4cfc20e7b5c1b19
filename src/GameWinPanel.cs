/*
 * Shows the level-complete screen: reward items, coin total, missions and buttons for replay, next
 * level, home and a doubled reward. Show records the win for tracking, unlocks the next level when
 * the frontier level was beaten, may flag the rating popup and request an interstitial, then lays
 * out content for the game mode. Callers fill rewards and missions through UpdateRewards and
 * UpdateMissions. The doubled-reward button watches a rewarded video and, on success, grants the
 * coins and collected materials once more. Next computes the following zone and level from the
 * saved unlock progress before calling GameManager.GoHome(true).
 */
using DG.Tweening;
using Sydelio.Common;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameWinPanel : MonoFrame
{
    #region Inspector Fields

    [SerializeField] private ButtonBase btnReplay;
    [SerializeField] private ButtonBase btnNext;
    [SerializeField] private ButtonBase btnHome;
    [SerializeField] private ButtonBase btnX2Reward;
    [SerializeField] private GameObject line;

    [Header("Mission list")]
    [SerializeField] private RectTransform missionListContainer;
    [SerializeField] private GameObject missionItemPrefab;

    [Header("Reward List")]
    private Vector2 offsetMaxReward;

    [SerializeField] private RectTransform rewardListContent;
    [SerializeField] private GameObject rewardItemPrefab;
    [SerializeField] private TextMeshProUGUI txtLevel;
    [SerializeField] private TextMeshProUGUI txtCoin;

    #endregion

    #region Misc
    
    private int countWin = 0;
    /// <summary>
    /// Coin amount from the last UpdateRewards, granted again by the doubled reward.
    /// </summary>
    private int coinValue = 0;

    private List<MissionItem> ListMissionCell = new List<MissionItem>();
    private List<MaterialRewardItem> rewardItems;
    /// <summary>
    /// Copy of the collected materials from UpdateRewards, added again to owned materials by the
    /// doubled reward.
    /// </summary>
    private List<MaterialInfor> collectedDropItems;

    #endregion

    protected override void Start()
    {
        ListMissionCell = new List<MissionItem>();
        btnReplay.onClick.AddListener(OnButtonReplayClicked);
        btnNext.onClick.AddListener(OnButtonNextClicked);
        btnHome.onClick.AddListener(OnButtonHomeClicked);
        btnX2Reward.onClick.AddListener(OnButtonX2RewardClicked);

        // Captured before SetShowContent can zero it, so the normal layout can be restored later.
        offsetMaxReward = rewardListContent.parent.rectTransform().offsetMax;
    }

    public override void Show(object arrayData = null, bool animated = false)
    {
        base.Show(arrayData, animated);
        // Delegates to the parameterless Show, which calls base.Show again with no data and no
        // animation.
        Show();
    }

    public void Show()
    {
        // TrackingFirstWin gates the first-win flag, so the progress log's last argument is true
        // only on that branch.
        if(PrefData.TrackingFirstWin(PrefData.CurrentZone, PrefData.CurrentLevel))
        {
            PrefData.TriggerFirstWin(PrefData.CurrentZone, PrefData.CurrentLevel);
            Tracking.LogProgress(Global.Instance.EnemyMode,true,true);
        } else
        {
            Tracking.LogProgress(Global.Instance.EnemyMode, true, false);
        }
        gameObject.SetActive(true);
        countWin++;

        UnlockNextLevel();
        // Level 10 of a zone sets the boss rating condition below.
        bool tenthLevel = PrefData.CurrentLevel == 10;

        if (!PrefData.RatePopupDone)
        {
            if (GameManager.Instance.gameMode == GameMode.SpecialMode)
            {
                Global.Instance.rateCondt.RateDoneStoryMap = true;
                PrefData.CanShowRatePopup = true;
            }

            if (tenthLevel)
            {
                Global.Instance.rateCondt.RateDoneBoss = true;
                PrefData.CanShowRatePopup = true;
            }
        }

        // countWin is 1 here on each call, because it is set back to 0 at the end of Show.
        if (!PrefData.NoAds && countWin < 5)
            Ads.ShowInterstitialWithPercent(RemoteData.Instance.AdsFinishStoryPercent);

        SetShowContent();

        // The doubled-reward button is offered again on each win; a successful claim hides it.
        btnX2Reward.gameObject.SetActive(true);

        Global.Instance.SetGameState(GameState.WinGame);
        GameManager.Instance.ButtonController.Hide();

        Reset();
        base.Show(null, false);
        countWin = 0;
    }

    private void SetShowContent() {
        // SpecialMode is treated as training: replay, divider and mission list are hidden and
        // rewards are centred in an area whose offsetMax is set to zero.
        var isTrainingMode = Global.Instance.GameMode == GameMode.SpecialMode;
        btnReplay.gameObject.SetActive(!isTrainingMode);
        line.gameObject.SetActive(!isTrainingMode);
        missionListContainer.gameObject.SetActive(!isTrainingMode);
        if (isTrainingMode)
        {
            rewardListContent.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
            rewardListContent.parent.rectTransform().offsetMax = Vector2.zero;
        }
        else
        {
            rewardListContent.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
            rewardListContent.parent.rectTransform().offsetMax = offsetMaxReward;
        }
    }

    public override void Back(bool animate = true)
    {
        OnButtonHomeClicked();
    }

    private void UnlockNextLevel()
    {
        // The unlock-zone event is dispatched on every win, before the mode and progress checks.
        EventDispatcher.Dispatch((int)Constants.EventType.ON_UNLOCK_ZONE);

        if (GameManager.Instance.gameMode == GameMode.SpecialMode)
            return;

        // Only winning at the unlocked frontier unlocks anything; an earlier zone, or an earlier
        // level in the frontier zone, returns early.
        if (PrefData.CurrentZone < PrefData.UnlockedZone)
        {
            return;
        }

        if (PrefData.CurrentLevel < PrefData.UnlockedLevel)
        {
            return;
        }
        else
        {
            // Zone 2 level 5 with UnlockedZone 2 and UnlockedLevel 5 reaches here and calls
            // UnlockLevel(5).
            DataManager.instance.UnlockLevel(PrefData.CurrentLevel);
        }
    }

    /// <summary>
    /// Sets the same win state and shows the panel without the tracking, unlocking and layout steps
    /// of Show.
    /// </summary>
    public void ShowMiniMode() {
        Global.Instance.SetGameState(GameState.WinGame);
        GameManager.Instance.ButtonController.Hide();

        Reset();
        base.Show(null, false);
    }

    public void UpdateRewards(List<MaterialInfor> collectedDropItems, int coin)
    {
        this.coinValue = coin;
        
        // Zone 2 level 7 shows the zone's name, then "2-7" on the next line.
        txtLevel.text = string.Format("{0}\n{1}-{2}", PrefData.GetZoneName(PrefData.CurrentZone), PrefData.CurrentZone, PrefData.CurrentLevel);
        txtCoin.text = coin.ToString();

        // ToList keeps a separate copy, so later changes to the caller's list do not change what
        // the doubled reward grants; null becomes an empty list.
        this.collectedDropItems = collectedDropItems != null ? collectedDropItems.ToList() : new List<MaterialInfor>();

        rewardListContent.ClearChilds();

        ListMissionCell.Clear();

        // A fresh list each call, so the doubled reward only touches the rows built here.
        rewardItems = new List<MaterialRewardItem>();

        if(collectedDropItems != null && collectedDropItems.Count>0)
        {
            for (int i = 0; i < collectedDropItems.Count; i++)
            {
                var item = rewardItemPrefab.Spawn(rewardListContent);
                item.transform.localScale = Vector3.one;
                var rewardItem = item.GetComponent<MaterialRewardItem>();
                rewardItem.Init(collectedDropItems[i].Id, collectedDropItems[i].Count);

                rewardItems.Add(rewardItem);
            }
        }
    }

    public void UpdateMissions()
    {
        missionListContainer.ClearChilds();

        // Same 1-based zone and level lookup as the pause panel.
        SMLevelMission sMLevelMission = DataManager.instance.MissionData.ListMissionData[PrefData.CurrentZone - 1].ListLevelMission[PrefData.CurrentLevel - 1];

        // Rows use the level's own enemy mode and pass true as the progress flag.
        EnemyMode eMode = sMLevelMission.CurrentEnemyMode;
        List<SMMission> missions = sMLevelMission.ListMission;

        foreach (SMMission mission in missions)
        {
            GameObject item = missionItemPrefab.Spawn(missionListContainer);
            item.transform.localScale = Vector3.one;
            item.GetComponent<MissionItem>().Init(mission, eMode, true);
        }
    }

    private void StartMissionList()
    {
        foreach (MissionItem cell in ListMissionCell)
        {
            cell.UpdateCurrentState();
        }
    }

    public void Reset()
    {
        ListMissionCell = new List<MissionItem>();
    }

    #region click event

    public void OnButtonReplayClicked()
    {
        Hide();
        GameManager.Instance.GoHome(true);
    }
    
    public void OnButtonNextClicked()
    {
        Hide();
        // Winning zone 4 level 10 wraps to zone 1 level 1.
        if (PrefData.CurrentZone == 4 && PrefData.CurrentLevel == 10)
        {
            PrefData.CurrentZone = 1;
            PrefData.CurrentLevel = 1;
        }
        else if (PrefData.CurrentZone < PrefData.UnlockedZone)
        {
            // Below the unlocked zone, levels advance up to 10; after level 10 the zone advances,
            // capped at UnlockedZone, so zone 2 level 10 with UnlockedZone 3 becomes zone 3 level
            // 1.
            if (PrefData.CurrentLevel < 10)
                PrefData.CurrentLevel++;
            else
            {
                PrefData.CurrentLevel = 1;
                PrefData.CurrentZone = Mathf.Min(PrefData.CurrentZone + 1, PrefData.UnlockedZone);
            }
        }
        else
        {
            // In the unlocked zone the level cannot pass UnlockedLevel: zone 3 level 4 with
            // UnlockedLevel 4 stays at 4.
            PrefData.CurrentLevel = Mathf.Min(PrefData.CurrentLevel + 1, PrefData.UnlockedLevel);
        }
        GameManager.Instance.GoHome(true);

    }

    public void OnButtonHomeClicked()
    {
        Hide();
        GameManager.Instance.GoHome(false);
    }

    private void OnButtonX2RewardClicked()
    {
        Ads.ShowRewardVideo("Story_result",
            () => {
                // Hiding the button after a successful video stops the reward from being claimed
                // twice.
                btnX2Reward.gameObject.SetActive(false);
                OnRewardX2Successfully();
                Tracking.LogRewardAds(Tracking.AdsType.x2RewardIngame, true);
            },
            () => {
                Tracking.LogRewardAds(Tracking.AdsType.x2RewardIngame, false);
            });
    }

    private void OnRewardX2Successfully()
    {
        // The text shows twice the amount while coinValue is credited once more here, so 40 coins
        // shows as 80.
        txtCoin.text = string.Format("{0}", coinValue * 2);

        PrefData.UpdateCoin(coinValue, SMScene.Win, true);
        foreach (var item in rewardItems)
        {
            item.UpdateWithX2();
        }

        // Adds the copied material list from UpdateRewards once more.
        DataManager.instance.OwnedMaterials.AddItems(collectedDropItems, SMScene.Win);
    }
    #endregion
}
