/*
 * Spawns enemies in turns: DoSpawn starts one sequence that waits StartDelay and spawns the first
 * turn of WaveSetting, and each later turn starts only when RemoveEnemy has counted the current
 * turn's Amount down to zero. The index currentTurn and the per-turn Amount counters are shared
 * between RemoveEnemy and the spawning coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawningHead : MonoBehaviour
{

    public Transform SpawnPoint;
        
    #region Variable

    [Header("Spawm Setting")]
    [SerializeField]
    private float StartDelay;
    [SerializeField]
    private EnemyWave WaveSetting;

    public float TurnDelay;

    [SerializeField]
    [Header("Gate")]
    private LevelGate Gate;

    [HideInInspector]
    public int EnemyTotal;

    [HideInInspector]
    public bool ClearAllEnemy;

    #endregion Variable
    int currentTurn = 0;

    private bool _spawned;

    public List<SpawnTurn> Turns = new List<SpawnTurn>();

    #region MonoAPI

    private void Start()
    {
        EnemyTotal = Turns != null ? Turns.Count : 0;
        ClearAllEnemy = Turns == null;
    }

    #endregion MonoAPI
    #region Method

    public void DoSpawn()
    {
        // StartSpawning sets _spawned before its first yield, so any second DoSpawn call returns
        // here.
        if (_spawned)
            return;
        StartCoroutine(StartSpawning());
    }

    public void RemoveEnemy()
    {
        // Decrements the count stored in the wave data itself, so WaveSetting holds how many
        // enemies remain in each turn.
        WaveSetting.Turns[currentTurn].Amount--;
        if (WaveSetting.Turns[currentTurn].Amount <= 0)
        {
            currentTurn++;
            StartCoroutine(SpawnTurn(currentTurn));
        }

    }

    IEnumerator StartSpawning()
    {
        _spawned = true;
        yield return new WaitForSeconds(StartDelay);
        yield return StartCoroutine(SpawnTurn(currentTurn));        
    }

    IEnumerator SpawnTurn(int turnIndex)
    {
        if (turnIndex >= WaveSetting.Turns.Length)
        {
            yield break;
        }
        yield return new WaitForSeconds(WaveSetting.DelayTime);

        GameObject enemyPre = Utilities.GetEnemyPrefab(WaveSetting.Turns[turnIndex].EnemyType);

        // Amount is read once, so removals during spawning don't shorten this loop.
        int amount = WaveSetting.Turns[turnIndex].Amount;
        for (int i = 0; i < amount; i++)
        {
            var en = (GameObject)enemyPre.Spawn(SpawnPoint);
            // Pushes each enemy upward and sideways: left (-100) when this object's x scale is
            // positive, otherwise right (+100).
            en.GetComponent<Rigidbody2D>().AddForce(new Vector2((transform.localScale.x > 0 ? -100.0f : 100.0f), 100.0f));

            var script = en.GetComponent<Enemy>();

            if (script)
            {
            }

            yield return new WaitForSeconds(WaveSetting.Turns[turnIndex].DelayTime);
        }
    }

    #endregion Method


}

#region Class
[System.Serializable]
public class SpawnInfo
{
    public List<SpawnTurn> Turns = new List<SpawnTurn>();
}

[System.Serializable]
public class SpawnTurn
{
    public GameObject Enemy;
    public float DelayTime;
}

#endregion Class
