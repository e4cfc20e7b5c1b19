/*
 * Breakable reward chest: each hit from a Sword or SwordEffectSkill layer trigger costs one CurHp
 * and shows a hit effect. While health remains, the chest wobbles along x. At zero it shows the
 * open sprite, stops taking hits, drops its RewardSetting rewards and plays a sound. OnEnable
 * restores full health and the closed sprite, so a disabled and re-enabled chest starts fresh.
 */
using DG.Tweening;
using UnityEngine;

public class Chest : MonoBehaviour
{
    public int Hp = 3;
    public int CurHp;

    public Sprite CloseSprite;
    public Sprite OpenSprite;

    public InGameChestType Type;

    public bool IsLive;

    [HideInInspector]
    public SpriteRenderer Render;

    BoxCollider2D boxCollider;

    [Space, Header("Reward Settings")]
    public RewardSetting RewardSetting;

    /* Methods */
    #region ------------- Unity Methods -------------

    void Awake()
    {
        Render = GetComponent<SpriteRenderer>();
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void OnEnable()
    {
        CurHp = Hp;
        Render.sprite = CloseSprite;
        IsLive = true;
    }

    public void HitDam()
    {
        if (!IsLive)
            return;

        EffectManager.Instance.ShowHitEffect(transform.position + new Vector3(.5f, .5f, 0));

        // With Hp 3, the first two hits only shake the chest and the third opens it; after that
        // IsLive is false and every later hit returns early.
        CurHp--;

        if (CurHp <= 0)
        {
            Render.sprite = OpenSprite;
            IsLive = false;
            DropItemSystem.Instance.DropRewards(transform.position, RewardSetting);
            SoundManager.instance.PlaySE(SoundManager.instance.ChestIngameAC);
        }
        else
        {
            // Killing running tweens first keeps a new shake from stacking on one still in
            // progress.
            transform.DOKill();
            // The shake target is 0.2 units to the right when localScale.x is positive and 0.2 to
            // the left otherwise.
            var t = transform.localScale.x > 0 ? transform.position.x + 0.2f : transform.position.x - 0.2f;
            transform.DOMoveX(t, 0.1f).SetLoops(3, LoopType.Yoyo);
        }
    }
    #endregion

    /* Collider */
    #region ------------- Collider -------------

    protected virtual void OnTriggerEnter2D(Collider2D coll)
    {
        if (!IsLive)
            return;

        if (coll.gameObject.layer == LayerMask.NameToLayer("Sword") ||
            coll.gameObject.layer == LayerMask.NameToLayer("SwordEffectSkill"))
        {
            HitDam();
        }
    }

    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (!IsLive)
            return;

        if (coll.gameObject.layer != LayerMask.NameToLayer("Ground"))
            return;
    }
    #endregion
}
