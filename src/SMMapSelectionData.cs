/*
 * Asset that lists maps and their levels and can be overwritten from JSON. UpdateEnemies rebuilds
 * each level's enemy id list from MapInformation assets loaded from Resources. Paths are built
 * from one-based map and level positions. Regular enemies are kept once each, and section bosses
 * are appended.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "SMMapSelectionData", menuName = "GameData/MapSelectionData", order = 2)]
public class SMMapSelectionData : ScriptableObject
{
    public List<SMMapData> ListMap = new List<SMMapData>();
    public List<string> MageStatueID = new List<string>();

    public void FromJson(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
    }

    public void UpdateEnemies()
    {
        foreach (SMMapData data in ListMap)
        {
            foreach (LevelInfo level in data.LevelInfomation)
            {
                // Example: the first level of the second map gives key "level2-1" and path
                // "Data/MapData/level2-1".
                var key = "level" + (ListMap.IndexOf(data) + 1) + "-" + (data.LevelInfomation.IndexOf(level) + 1);
                var path = "Data/MapData/" + key;
                var mapData = Resources.Load<MapInformation>(path);
                // The list is cleared so that each call rebuilds it from scratch.
                level.MapEnemies.Clear();

				for (int i = 0; i < mapData.Sections.Count; i++)
				{
					foreach (var enemy in mapData.Sections[i].Enemies)
                    {
                        // Ids become "e" plus the digits in the enum name, so an id whose text is
                        // "E12" becomes "e12".
                        string eId = "e" + GetNum(enemy.Id.ToString());
                        if (!level.MapEnemies.Contains(eId))
                        {
                            level.MapEnemies.Add(eId);
                        }
                    }

                    // Bosses skip the duplicate check that regular enemies get.
                    if (mapData.Sections[i].Boss.Id != EnemyTypeID.E0 && mapData.Sections[i].Boss.Id != 0)
                    {
                        level.MapEnemies.Add("e" + GetNum(mapData.Sections[i].Boss.Id.ToString()));
                    }
				}
            }
        }
    }

    int GetNum(string s)
    {
        // Non-digit characters are skipped. Example: "E1a2" gives 12, and a string with no digits
        // gives 0.
        int result = 0;
        foreach (char c in s)
        {
            if (c > '9' || c < '0')
                continue;
            result = result * 10 + (c - '0');
        }
        return result;
    }
}

[Serializable]
public class SMMapBaseData
{
    public int Map;
    public string Name;
}

[Serializable]
public class SMMapData
{
    public int Map;
    public string Name;
    public int RequiredStar;
    public bool Unlocked;
    public bool IsComingSoon;
    public List<LevelInfo> LevelInfomation;

    public void CloneWithoutBg(SMMapData data)
    {
        // Only the unlock flags are copied. The loop runs over the source's levels, so this map
        // needs at least as many.
        Unlocked = data.Unlocked;
        for (int i = 0; i < data.LevelInfomation.Count; i++)
        {
            LevelInfomation[i].Unlocked = data.LevelInfomation[i].Unlocked;
        }
    }

    public int GetTotalStar()
    {
        // Returns a fixed 8, whatever the map's levels hold.
        return 8;
    }
}

[Serializable]
public class LevelInfo
{
    public int map;
    public int level;
    public string Name;
    public bool Unlocked;

    public int StartAmount;
    public List<string> MapEnemies = new List<string>();
}
