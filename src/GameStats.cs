using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player did in the current level: kills by enemy id, one-hit kills, hits taken and
/// jumps. SaveStats adds the level's numbers to the saved totals.
/// </summary>
public class GameStats : MonoBehaviour
{
    public class EnemyStat
    {
        public string id;
        public int count;
    }

    public static GameStats instance;

    public int playerBeHitTimes;
    public int playerJumpTimes;
    public int playerAirJumpTimes;
    int oneHitKills;
    readonly List<EnemyStat> enemyStats = new List<EnemyStat>();

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// An enemy killed with a single hit.
    /// </summary>
    public void Add1Hit()
    {
        oneHitKills++;
    }

    public void AddEnemy(EnemyInfor enemy)
    {
        if (enemy == null) return;
        var stat = enemyStats.Find(s => s.id == enemy.SID);
        if (stat == null)
        {
            stat = new EnemyStat { id = enemy.SID };
            enemyStats.Add(stat);
        }
        stat.count++;
    }

    public int GetKillNumber(string id)
    {
        var stat = enemyStats.Find(s => s.id == id);
        return stat != null ? stat.count : 0;
    }

    public List<EnemyStat> GetEnemyStat()
    {
        return enemyStats;
    }

    public void ClearStats()
    {
        enemyStats.Clear();
        oneHitKills = 0;
        playerBeHitTimes = 0;
        playerJumpTimes = 0;
        playerAirJumpTimes = 0;
    }

    public void SaveStats()
    {
        foreach (var stat in enemyStats) AddSaved("Stats_Kill_" + stat.id, stat.count);
        AddSaved("Stats_OneHitKills", oneHitKills);
        AddSaved("Stats_BeHitTimes", playerBeHitTimes);
        AddSaved("Stats_JumpTimes", playerJumpTimes);
        AddSaved("Stats_AirJumpTimes", playerAirJumpTimes);
        PlayerPrefs.Save();
    }

    static void AddSaved(string key, int amount)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + amount);
    }
}
