/*
 * Throws a seed from Enemy8 in an arc. On its first contact with the ground, it spawns an Enemy9
 * marked as summoned at that spot and recycles itself. If Spawner is set, the plant is handed to
 * that spawner. Otherwise the plant takes EnemyParent and Turn, so the parent's seed count and the
 * loot rule apply to it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class SummonSeedController : MonoBehaviour
{
    private Rigidbody2D _rigid;
    private RigidbodyConstraints2D _constraints;
    private bool _started;
    public Enemy8 EnemyParent;
    public EnemyWaveSpawner Spawner;
    public GameObject Enemy9;
    public bool Left = true;

    public int Turn = 1;

    private void Awake()
    {
        _rigid = GetComponent<Rigidbody2D>();
        // Saved so a reused seed can lift the FreezeAll applied when it landed.
        _constraints = _rigid.constraints;
    }

    private void OnEnable()
    {
        // On first activation, Unity's own Start launches the seed; on later reuse from the pool,
        // Start is invoked again after the constraints are restored.
        if (!_started) return;
        _rigid.constraints = _constraints;
        Invoke(nameof(Start), 0f);
    }

    private void Start()
    {
        // A left throw picks x from -5 to -2 with 4 upward; a right throw picks x from 2 to 5 with
        // 5 upward.
        var velo = Left ? new Vector2(UnityEngine.Random.Range(-5f, -2f), 4) : new Vector2(UnityEngine.Random.Range(2f, 5), 5);
        _rigid.velocity = velo;
        _started = true;
    }

    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.layer !=  LayerMask.NameToLayer("Ground")) return;
        
        _rigid.velocity = Vector2.zero;
        _rigid.constraints = RigidbodyConstraints2D.FreezeAll;
        Grow();
    }

    private void Grow()
    {
        // The plant appears 0.3 units above the landing point.
        var pos = new Vector3(transform.position.x, transform.position.y+0.3f, 0);
        var target = Enemy9.Spawn(pos);

        var ef = target.GetComponent<Enemy9>();
        ef.IsSummoned = true;

        if (Spawner)
        {
            ef.SpawnerOwner = Spawner;
            target.transform.parent = transform.parent;
        }
        else
        {
            ef.EnemyParent = EnemyParent;
            ef.Turn = Turn;
            
            if(EnemyParent)
                target.transform.parent = EnemyParent.transform.parent;
        }

        
        gameObject.Recycle();
    }
}
