/*
 * Breakable barrel or chest that counts down hits from the Sword and SwordEffectSkill layers.
 * Earlier hits play a hit effect and, for barrels, a wobble. The last hit spawns a BrokeEffect and
 * starts its scatter, drops the RewardSetting rewards, plays a chest or barrel sound according to
 * Type, resets its counter and returns to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class Barrel : MonoBehaviour
{
    public BarrelType Type;
    public GameObject BrokeEffect;

    [Space(10)]
    public RewardSetting RewardSetting;
    public int NumberOfHits = 3;

    private int initialNumberOfHits;

    void Awake()
    {
        // Captures the inspector value before any hit, so the reset on breaking restores the
        // designed count.
        initialNumberOfHits = NumberOfHits;
    }

    void TakeDamage()
    {
        // With the default 3, hits one and two animate and the third breaks it; the counter is
        // restored on recycle.
        NumberOfHits--;

        if (NumberOfHits >= 1)
        {
            TakeDamageAnimation();
        }

        else
        {
            GameObject brokeEffectInstance = BrokeEffect.Spawn(transform.position);
            brokeEffectInstance.GetComponent<BrokeEffect>().DoAction();

            DropItemSystem.Instance.DropRewards(transform.position, RewardSetting);

            SoundManager.instance.PlaySE(Type == BarrelType.Chest ? SoundManager.instance.ChestIngameAC : SoundManager.instance.BarrelIngameAC);

            NumberOfHits = initialNumberOfHits;
            gameObject.Recycle();
        }
    }

    void TakeDamageAnimation()
    {
        EffectManager.Instance.ShowHitEffect(transform.position);

        if (Type == BarrelType.Chest)
        {
            // Chests only stop any running tween and do not wobble.
            transform.DOKill();
        }
        else
        {
            transform.DOKill();
            // Snaps to -10 degrees, then rotates to +10 over 0.1 s for three yoyo loops and snaps
            // upright at the end; the DOKill above stops an earlier wobble from stacking.
            transform.DORotate(new Vector3(0, 0, -10), 0);
            transform.DORotate(new Vector3(0, 0, 10), 0.1f).SetLoops(3, LoopType.Yoyo).OnComplete(() =>
            {
                transform.DORotate(new Vector3(0, 0, 0), 0);
            });
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareLayer("Sword") || coll.gameObject.CompareLayer("SwordEffectSkill"))
        {
            TakeDamage();
        }
    }
}
