/*
 * After StartDelay, spawns the turns in WaveSetting one at a time, alternating enemies between two
 * spawn points and pushing them inward at a random speed. Each enemy is added to _listGameObject
 * and given this spawner as MiniSpawnerOwner, and its removal comes back through RemoveEnemy. A
 * turn ends when its enemies are all removed or when its LimitTime countdown in Update runs out,
 * whichever comes first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class MinimodeEnemySpawner : MonoBehaviour
{
    [SerializeField] private Transform _parentTranform;
    [SerializeField] private List<GameObject> _listGameObject;
    
    [Header("Spawn Setting")]
    [SerializeField] private Transform[] _spawnPoints;
    
    [SerializeField] private float StartDelay;
    [SerializeField] private MinimodeEnemyWave WaveSetting;
    /// <summary>
    /// Index into WaveSetting.Turns; both Update and NextTurn advance it.
    /// </summary>
    private int currentTurn;

    private float _tempLimitTime;
    private bool _startCountDown;
    private bool _spawning;

    void Start()
    {
        StartCoroutine(StartSpawning());
    }

    void Update()
    {
        if(!_startCountDown)
        {
            return;
        }
        
        _tempLimitTime -= Time.deltaTime;
        
        if(_tempLimitTime <= 0)
        {
            _startCountDown = false;
            // This path advances without the wrap NextTurn applies; once past the last turn,
            // SpawnNextTurn returns at its first check and spawns nothing.
            currentTurn++;
            StartCoroutine(SpawnNextTurn());
        }
    }

    public void RemoveEnemy(Enemy enemy)
    {
        _listGameObject.Remove(enemy.gameObject);
        // While a turn is still spawning, an emptied list does not advance; the end of
        // SpawnNextTurn checks that case instead.
        if (_listGameObject.Count == 0 && !_spawning)
        {
            NextTurn();
        }
    }

    // Stops the turn's countdown and starts the next turn; past the last turn the last three repeat.
    void NextTurn()
    {
        _startCountDown = false;
        currentTurn++;
        // With 5 turns, finishing turn 4 gives 5, which becomes 2, so turns 2 to 4 repeat.
        if (currentTurn > WaveSetting.Turns.Length - 1)
        {
            currentTurn -= 3;
            StartCoroutine(SpawnNextTurn());
        }
        else
        {
            StartCoroutine(SpawnNextTurn());
        }
    }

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
            yield break;
        }
        
        _spawning = true;
        yield return new WaitForSeconds(WaveSetting.DelayTime);

        for (int i = 0; i < WaveSetting.Turns[currentTurn].Amount; i++)
        {
            // Even i goes to spawn point 0 moving right, odd i to point 1 moving left, so at least
            // two spawn points are needed.
            bool left = i % 2 == 0;
            GameObject prefab = WaveSetting.Turns[currentTurn].Enemies[Random.Range(0, WaveSetting.Turns[currentTurn].Enemies.Length)];
            GameObject e = prefab.Spawn(left ? _spawnPoints[0] : _spawnPoints[1]);
            _listGameObject.Add(e);
            e.transform.parent = _parentTranform;
            
            float veloX = Random.Range(2f, 5f);
            e.GetComponent<Rigidbody2D>().velocity = new Vector2(left ? veloX : -veloX, 0.5f);

            Enemy script = e.GetComponent<Enemy>();
            if (script)
            {
                script.SetFaceDirection(!left);
                script.MiniSpawnerOwner = this;
            }

            // The turn's delay comes after every second enemy, so they arrive in pairs; with
            // Amount 5, enemies 0 and 1 spawn, then a wait, then 2 and 3, a wait, then 4.
            if (i % 2 != 0)
            {
                yield return new WaitForSeconds(WaveSetting.Turns[currentTurn].DelayTime);
            }

            // The countdown starts only once the last enemy of the turn has spawned.
            if (i == WaveSetting.Turns[currentTurn].Amount - 1)
            {
                _tempLimitTime = WaveSetting.Turns[currentTurn].LimitTime;
                _startCountDown = true;
            }
        }
        // Cleared only after the whole turn has spawned, so RemoveEnemy calls made during spawning
        // never advance the turn.
        _spawning = false;
        // The turn's enemies were all removed while it was still spawning.
        if (_startCountDown && _listGameObject.Count == 0)
        {
            NextTurn();
        }
    }
  
    void EndWavesCondition()
    {
    }
}
