/*
 * Runs a configured sequence of enemy turns once a Character-layer object enters this trigger:
 * gates are hidden, start doors are closed, and after a start delay each turn spawns its enemies
 * alternately at two spawn points. Spawned enemies report back through RemoveEnemy. When a turn's
 * tracked list is empty after its spawning has finished, NextTurn advances. After the last turn
 * the gates are shown and the end doors are set to their configured states. DoSpawn starts the
 * same spawning without the gate and door setup and without disabling the collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One turn: Amount enemies of EnemyType, with DelayTime as the pause after each pair in the non-E9
/// path.
/// </summary>
[System.Serializable]
public class EnemyTurn
{
    [Tooltip("Which enemy of this turn?")] public EnemyTypeID EnemyType;
    [Tooltip("Total amount")] public int Amount;
    public float DelayTime;
}

/// <summary>
/// A wave: the ordered turns, plus DelayTime, the pause before every turn including the first.
/// </summary>
[System.Serializable]
public class EnemyWave
{
    public EnemyTurn[] Turns;
    public float DelayTime;
}

public class EnemyWaveSpawner : MonoBehaviour
{
    [SerializeField] private Transform _parentTranform;
    [SerializeField] private Transform[] _spawnPoints;
    /// <summary>
    /// Enemies of the running turn still alive; replaced with an empty list each time spawning
    /// starts.
    /// </summary>
    [SerializeField] private List<GameObject> _listGameObject;
    [HeaderAttribute("Spawn Setting")] [SerializeField] private float StartDelay;
    [SerializeField] private EnemyWave WaveSetting;

    [SerializeField] [Header("Target Setting")]
    private LevelGate[] _gates;

    [Header("Active Objects Setting")] [SerializeField]
    private StateDoorInfo[] _stateDoorsOnStart;

    [SerializeField] private StateDoorInfo[] _stateDoorsOnEnd;
    private Collider2D _collider;

    /// <summary>
    /// Index into WaveSetting.Turns, never reset here, so once every turn has run a later start
    /// spawns nothing.
    /// </summary>
    private int currentTurn;
    private bool _spanwedAllEnemy;
    /// <summary>
    /// True while a turn's spawn loop runs, so removals during the loop cannot advance the turn
    /// early.
    /// </summary>
    private bool _spawning;

    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
    }

    private void Start()
    {
        if (_gates != null && _gates.Length > 0)
        {
            foreach (var gate in _gates)
            {
                gate.Hide();
            }
        }
    }

    public void DoSpawn()
    {
        StartCoroutine(StartSpawning());
    }

    public List<GameObject> ListEnemy = new List<GameObject>();

    IEnumerator StartSpawning()
    {
        _listGameObject = new List<GameObject>();
        yield return new WaitForSeconds(StartDelay);
        yield return StartCoroutine(SpawnNextTurn());
    }

    IEnumerator SpawnNextTurn()
    {
        if (currentTurn >= WaveSetting.Turns.Length)
        {
            _spanwedAllEnemy = false;
            yield break;
        }

        yield return new WaitForSeconds(WaveSetting.DelayTime);

        // E9 turns spawn summon seeds with no wait between them; this branch neither tracks them
        // in _listGameObject nor advances the turn itself.
        if (WaveSetting.Turns[currentTurn].EnemyType == EnemyTypeID.E9)
        {
            GameObject PrefeabSpawn = Utilities.GetEnemyPrefab(WaveSetting.Turns[currentTurn].EnemyType, true);
            for (int i = 0; i < WaveSetting.Turns[currentTurn].Amount; i++)
            {
                // Even indices go to spawn point 0 and odd ones to point 1, so Amount 3 gives 0,
                // 1, 0.
                bool left = (i % 2 == 0);
                GameObject enemyObject = PrefeabSpawn.Spawn(left ? _spawnPoints[0] : _spawnPoints[1]);
                var summon = enemyObject.GetComponent<SummonSeedController>();
                summon.Left = !left;
                summon.Spawner = this;
                enemyObject.transform.parent = _parentTranform;
            }
        }
        else
        {
            GameObject enemyPrefab = Utilities.GetEnemyPrefab(WaveSetting.Turns[currentTurn].EnemyType, false);
            _spawning = true;
            for (int i = 0; i < WaveSetting.Turns[currentTurn].Amount; i++)
            {
                bool left = (i % 2 == 0);
                GameObject enemyObject = enemyPrefab.Spawn(left ? _spawnPoints[0] : _spawnPoints[1]);
                _listGameObject.Add(enemyObject);
                enemyObject.transform.parent = _parentTranform;
                // Enemies from point 0 are launched in +x at 2 to 5 units per second, and those
                // from point 1 in −x, each with a small upward push.
                float veloX = Random.Range(2f, 5f);
                enemyObject.GetComponent<Rigidbody2D>().velocity = new Vector2((left) ? veloX : -veloX, 0.5f);
                var script = enemyObject.GetComponent<Enemy>();
                if (script)
                {
                    script.SetFaceDirection(!left);
                    script.SpawnerOwner = this;
                }

                // Waits only after odd indices, so enemies appear in pairs: Amount 5 waits after
                // the 2nd and 4th.
                if (i % 2 != 0)
                {
                    yield return new WaitForSeconds(WaveSetting.Turns[currentTurn].DelayTime);
                }
            }
            _spawning = false;
            // The turn's enemies were all removed while it was still spawning.
            if (_listGameObject.Count == 0)
            {
                NextTurn();
            }
        }
    }

    public void RemoveEnemy(Enemy enemy)
    {
        _listGameObject.Remove(enemy.gameObject);
        // Advances only once the list is empty and the spawn loop has finished; the check at the
        // end of SpawnNextTurn covers the case where the last removal happened during the loop.
        if (_listGameObject.Count == 0 && !_spawning)
        {
            NextTurn();
        }
    }

    void NextTurn()
    {
        currentTurn++;

        // With 3 turns, currentTurn reaching 3 ends the waves.
        if (currentTurn > WaveSetting.Turns.Length - 1)
        {
            EndWavesCondition();
        }
        else
        {
            StartCoroutine(SpawnNextTurn());
        }
    }

    void StartWavesCondition()
    {
        if (_gates != null && _gates.Length > 0)
        {
            foreach (var gate in _gates)
            {
                gate.Hide();
            }
        }

        if (_stateDoorsOnStart != null && _stateDoorsOnStart.Length > 0)
        {
            foreach (var doorInfo in _stateDoorsOnStart)
            {
                doorInfo.StateDoor.DoState(DoorState.Close);
            }
        }
    }

    void EndWavesCondition()
    {
        if (_gates != null && _gates.Length > 0)
        {
            foreach (var gate in _gates)
            {
                gate.Show();
            }
        }

        if (_stateDoorsOnEnd != null && _stateDoorsOnEnd.Length > 0)
        {
            foreach (var doorInfo in _stateDoorsOnEnd)
            {
                doorInfo.StateDoor.DoState(doorInfo.State);
            }
        }
    }

    void DoAction()
    {
        // Disabled before spawning starts, so later entries cannot start a second spawning
        // coroutine.
        _collider.enabled = false;
        StartCoroutine(StartSpawning());
    }

    public virtual void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("Character"))
        {
            StartWavesCondition();
            DoAction();
        }
    }
}
