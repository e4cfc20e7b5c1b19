/*
 * Enemy variant whose per-frame Update is overridden to do nothing, so the base per-frame logic
 * never runs for it. Death is handled here: it drops loot, fades its sprite out, then refreshes
 * the tutorial gate and returns to the pool.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Enemy0 : Enemy
{
    public SpriteRenderer SpriteRen;
    
    protected override void Awake()
    {
        base.Awake();
        startPos   = transform.position;
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void Update()
    {
        
    }
    
    protected override void GoDie(bool immediately = false, bool dropMaterial = true, bool dropCoin = true, WeaponInfor weaponInfo = null)
    {
        // Stops pending coroutines so none of them keeps acting on the enemy after it is marked
        // dead.
        StopAllCoroutines();
        isDead = true;
        _hpBar.Hide();
        // Immediate death skips drops and the fade and recycles at once.
        if (immediately)
        {
            gameObject.Recycle();
            return;
        }

        if (dropMaterial)
        {
            DropItemSystem.Instance.DropMaterials(transform.position, DropInfo);
        }
        DropItemSystem.Instance.SpawnCoin(this, BonusCoinPassive, UseNewCoinValue, NewCoinValue);
        // The gate update and the recycle only run once the 0.3 s fade completes.
        SpriteRen.DOFade(0f, 0.3f).OnComplete(() => 
        {
            TutorialMap.instance.UpdateGate();
            gameObject.SetActive(false);
            gameObject.Recycle();
        });
    }

    protected override void OnTriggerEnter2D(Collider2D coll)
    {
        base.OnTriggerEnter2D(coll);
    }
}
