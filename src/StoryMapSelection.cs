/*
 * Builds the story map from DataManager's map and mission lists. Each level mission is routed to
 * its normal or boss item by zone and level, then given its lock state and enemies. The item for
 * the current level is selected and scrolled into view. Listeners registered in Start refresh
 * items when a level is passed or unlocked and when the selection changes. The class also keeps
 * each zone's special item locked or unlocked to match that zone's level-3 item, and writes
 * per-zone star progress. normalAndBoss merges both item arrays for enemy lookups.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sydelio.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class StoryMapSelection : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI[] zoneName;
    [SerializeField] TextMeshProUGUI[] zoneStarProgress;
    [SerializeField] StoryMapNormalItem[] normalMapItems;
    [SerializeField] StoryMapBossItem[] bossMapItems;
    [SerializeField] StoryMapSpecialItem[] specialMapItems;
    [SerializeField] Transform characterIcon;

    [Header("Tutorial")] [SerializeField] GameObject tutorialMask; 

    private SMMapData[] MapData;
    private SMMissionData[] MissionData;
    /// <summary>
    /// Filled only at the end of Start, so GetStoryMapItem finds nothing before then.
    /// </summary>
    private List<StoryMapNormalItem> normalAndBoss = new List<StoryMapNormalItem>();

    /// <summary>
    /// Called from Start. OnDestroy removes the same three listeners.
    /// </summary>
    private void RegisterEventDispatcher()
    {
        EventDispatcher.AddListener<object>(EventID.ON_LEVEL_SELECTED_CHANGE, OnLevelSelectedChange);
        EventDispatcher.AddListener(EventKey.OnUpdateMap, OnNewMapLevelUnlocked);
        EventDispatcher.AddListener(EventKey.UpdateMapCompleted, UpdatePassedLevel);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<object>(EventID.ON_LEVEL_SELECTED_CHANGE, OnLevelSelectedChange);
        EventDispatcher.RemoveListener(EventKey.OnUpdateMap, OnNewMapLevelUnlocked);
        EventDispatcher.RemoveListener(EventKey.UpdateMapCompleted, UpdatePassedLevel);
    }

    /// <summary>
    /// Boss items are checked in order and the loop stops at the first locked one, so only the
    /// unlocked prefix shows its boss icon.
    /// </summary>
    private void OnLevelSelectedChange(object selected)
    {
        if (selected == null) return;

        foreach (var item in bossMapItems)
        {
            if (item.Unlocked) item.ShowBossIcon(true);
            else break;
        }

        var normalItem = selected as StoryMapNormalItem;
        normalItem.SetSelected(characterIcon);
    }

    /// <summary>
    /// Refreshes the passed level first, then unlocks the item at the unlocked zone and level,
    /// skipping it if it is missing or already unlocked.
    /// </summary>
    private void OnNewMapLevelUnlocked()
    {
        UpdatePassedLevel();
        var newItem = GetMapNormalItem(PrefData.UnlockedZone, PrefData.UnlockedLevel);
        if(newItem == null || newItem.Unlocked) return;
        newItem.UpdateLockStatus(false);
        if (newItem is StoryMapBossItem)
            (newItem as StoryMapBossItem).SetGrayButton(false);
    }

    /// <summary>
    /// The trigger key joins zone and level, giving "lv2.5" for zone 2, level 5. It is pushed even
    /// when the early return below applies.
    /// </summary>
    private void UpdatePassedLevel()
    {
        DataManager.instance.PushTrigger($"lv{PrefData.CurrentZone}.{PrefData.CurrentLevel}");
        if (PrefData.UnlockedZone == 1 && PrefData.UnlockedLevel == 1) return;
        var curItem = GetMapNormalItem(PrefData.CurrentZone, PrefData.CurrentLevel);
        
        if (curItem == null) return;
        curItem.UpdateLockStatus(false);
        // Passing level 3 refreshes the special item of the unlocked zone, not the current one.
        if (curItem.data != null && curItem.data.level == 3)
        {
            UpdateSpecialMapState(PrefData.UnlockedZone);
        }

        if (curItem is StoryMapBossItem)
            (curItem as StoryMapBossItem).SetGrayButton(false);
        UpdateProgressMap();
    }

    /// <summary>
    /// Order matters here: listeners first, then clamping the zone, then loading, which selects and
    /// scrolls. normalAndBoss is built last.
    /// </summary>
    void Start()
    {
        RegisterEventDispatcher();
        UpdateData();
        LoadMapData();
        normalAndBoss.AddRange(normalMapItems);
        normalAndBoss.AddRange(bossMapItems);
    }
    
    /// <summary>
    /// Clamps the stored current zone. A negative value becomes 1. With 5 maps, zone 7 gives 6 &gt;
    /// 5 and becomes 4, while zone 6 stays unchanged.
    /// </summary>
    void UpdateData()
    {
        var progressMapIndex = PrefData.CurrentZone;

        if (progressMapIndex < 0)
        {
            progressMapIndex = 1;
            PrefData.CurrentZone = 1;
        }
        else if (progressMapIndex - 1 > DataManager.instance.MapData.ListMap.Count)
        {
            progressMapIndex = DataManager.instance.MapData.ListMap.Count - 1;
            PrefData.CurrentZone = progressMapIndex;
        }
    }

    /// <summary>
    /// Maps a zone and level to an item. Levels divisible by 10 use that zone's boss, and the rest
    /// use nine normal slots per zone. Zone 2, level 4 gives index 3 + 9 = 12, and zone 2, level 10
    /// gives bossMapItems[1]. Zone below 1 gives null.
    /// </summary>
    public StoryMapNormalItem GetMapNormalItem(int zone, int level)
    {
        if (zone < 1) return null;
        // A level below 1 becomes level 1 of the previous zone: zone 3, level 0 resolves to zone
        // 2, level 1, which is index 9.
        if (level < 1)
        {
            level = 1;
            if (zone > 1)
            {
                zone--;
            }
        }
            
        if (level % 10 == 0)
        {
            return bossMapItems[zone - 1];
        }

        return normalMapItems[(level - 1) + (zone - 1) * 9];
    }

    void LoadMapData()
    {
        var dataMap = DataManager.instance.MapData.ListMap;
        var dataMission = DataManager.instance.MissionData.ListMissionData;

        // The loop indexes MissionData by map index, so the mission list needs at least as many
        // entries as the map list.
        MapData = new SMMapData[dataMap.Count];
        MissionData = new SMMissionData[dataMission.Count];

        for (int zoneIndex = 0; zoneIndex < dataMap.Count; zoneIndex++)
        {
            MapData[zoneIndex] = dataMap[zoneIndex];
            MissionData[zoneIndex] = dataMission[zoneIndex];

            var listLevelMapMission = MissionData[zoneIndex].ListLevelMission;
            for (int i = 0; i < listLevelMapMission.Count; i++)
            {
                var levelMapMission = listLevelMapMission[i];
                var mapItem = GetMapNormalItem(levelMapMission.zone, levelMapMission.level);
                // LevelInfomation shares index i with the mission list, so both lists have to be
                // in the same level order.
                var isLock = !MapData[zoneIndex].LevelInfomation[i].Unlocked;
                mapItem.UpdateData(levelMapMission, isLock, MapData[zoneIndex].LevelInfomation[i].MapEnemies.ToArray());

                if (mapItem is StoryMapBossItem)
                    (mapItem as StoryMapBossItem).SetGrayButton(isLock);
                
                // If the current level is the newest unlocked one, the item one level earlier is
                // selected and scrolled to. For example, current and unlocked level 5 picks level
                // 4. mapItem is used only when that lookup returns null.
                if (levelMapMission.level == PrefData.CurrentLevel && levelMapMission.zone == PrefData.CurrentZone)
                {
                    var itemToMove = GetMapNormalItem(levelMapMission.zone, (levelMapMission.level == PrefData.UnlockedLevel) ? levelMapMission.level - 1 : levelMapMission.level);
                    var moveItem = (itemToMove != null) ? itemToMove : mapItem;
                    OnLevelSelectedChange(moveItem);
                    // The item's zone enum value is passed as the 1-based zone index for the
                    // scroll.
                    Singleton<ScrollMapController>.Instance.MoveToLevel(moveItem.transform, (int)moveItem._zoneUI);
                }
            }

            // Zones are numbered from 1, so map index 0 refreshes zone 1's special item.
            UpdateSpecialMapState(zoneIndex + 1);
        }

        UpdateProgressMap();
    }

    /// <summary>
    /// Zones beyond the special-item array are ignored. Otherwise the special item copies the
    /// unlocked state of that zone's level-3 item.
    /// </summary>
    void UpdateSpecialMapState(int zone)
    {
        if (zone > specialMapItems.Length) return;
        var item = GetMapNormalItem(zone, 3);
        if (item == null)
        {
            Debug.Log("Null Level: " + zone + "-" + 3);
            return;
        }
        if (item.Unlocked)
        {
            specialMapItems[zone - 1].UpdateLockStatus(false);
        }
        else
        {
            specialMapItems[zone - 1].UpdateLockStatus(true);
        }
    }

    public void HideTutorial()
    {
        tutorialMask.SetActive(false);
    }

    /// <summary>
    /// Writes "earned/required" stars for each progress label. MapData and MissionData need at
    /// least as many zones as there are labels.
    /// </summary>
    void UpdateProgressMap()
    {
        for (var zoneIndex = 0; zoneIndex < zoneStarProgress.Length; zoneIndex++)
        {
            zoneStarProgress[zoneIndex].text = $"{MissionData[zoneIndex].GetStarsCurrentEMode()}/{MapData[zoneIndex].RequiredStar}";
        }
    }

    /// <summary>
    /// Normal items are scanned before boss items, and the first item with a matching enemy number
    /// wins.
    /// </summary>
    public StoryMapItem GetStoryMapItem(int enemyID)
    {
        for (int i =0; i < normalAndBoss.Count;i ++)
        {
            foreach (var enemy in normalAndBoss[i].enemies)
            {
                var id = GetNumberInString(enemy);
                if (id.HasValue && id.Value == enemyID && id.HasValue)
                {
                    return normalAndBoss[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Joins every digit in the string and ignores everything else, so "e1x2" gives 12. A string
    /// with no digits gives null.
    /// </summary>
    int? GetNumberInString(string s)
    {
        int? answer = null;
        int? temp;
        foreach (char c in s)
        {
            int i = c - '0';

            if (i >= 0 && i <= 9)
            {
                if (answer == null) answer = 0;
                temp = answer * 10;
                answer = (temp == null ? null : temp + i);
            }
        }
        return answer;
    }
}
