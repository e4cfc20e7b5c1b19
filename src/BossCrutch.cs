/*
 * A thrown crutch flies at a set velocity, switches to an upward velocity after touching ground or
 * rock, and falls under gravity once its x reaches the boss's. Update runs move each frame; an
 * enemy-layer trigger stops it and recycles it, setting dropped so OnEnable and Update reset state
 * and rerun Start on reuse.
 */
using DG.Tweening;
using UnityEngine;

public class BossCrutch : BossWeapon
{
    public Boss owner;
    public Rigidbody2D m_Rigidbody;
    public DOTweenAnimation rotationAnim;

    private bool moveUp;
    private bool drop;
    private bool dropped;
    private bool reused;
    public bool goRight = false;

    public Vector2 NormalVelocity = new Vector2(-20f, 0f);
    public Vector2 HorizontalVelocity = new Vector2(-20f, 0f);
    public Vector2 UpVelocity = new Vector2(-20f, 0f);

    public Vector2 rHorizontalVelocity = new Vector2(-20f, 0f);
    public Vector2 rUpVelocity = new Vector2(-20f, 0f);
    private void Start()
    {
        m_Rigidbody.gravityScale = 0;
        // NormalVelocity is overwritten here, so its serialized value never takes effect; goRight
        // chooses the mirrored velocity set.
        NormalVelocity = goRight ? rHorizontalVelocity : HorizontalVelocity;
        rotationAnim.DOPlay();
    }
    private void OnEnable()
    {
        // Only a crutch reused from the pool needs its state restored. The thrower sets goRight
        // after Spawn has enabled it, so Start's setup runs again at the next Update.
        if (!dropped)
        {
            return;
        }
        dropped = false;
        moveUp = false;
        drop = false;
        reused = true;
    }
    private void Update()
    {
        if (reused)
        {
            reused = false;
            // The rotation tween was killed before the recycle.
            rotationAnim.CreateTween();
            Start();
        }
        move();
    }
    private void move()
    {
        // No velocity is reassigned here, so the body keeps whatever velocity it last had.
        if(dropped || Boss.instance.State == BossState.DEAD)
        {
            return;
        }
        if (goRight)
        {
            if (moveUp)
            {
                // Going right, the drop starts when x is at or left of the boss; the other branch
                // mirrors this with >=. The drop flag latches, so the velocity reset and gravity
                // change happen once.
                if (this.transform.position.x <= Boss.instance.transform.position.x)
                {
                    if (!drop)
                    {
                        drop = true;
                        m_Rigidbody.velocity = Vector2.zero;
                        m_Rigidbody.gravityScale = 4f;
                    }
                }
            }
        } else
        {
            if (moveUp)
            {
                if (this.transform.position.x >= Boss.instance.transform.position.x)
                {
                    if (!drop)
                    {
                        drop = true;
                        m_Rigidbody.velocity = Vector2.zero;
                        m_Rigidbody.gravityScale = 4f;
                    }
                }
            }
        }
        if (drop) { return; }
        // This is reassigned every frame, so collisions cannot alter the flight path until the
        // drop begins.
        m_Rigidbody.velocity = NormalVelocity;
    }
    protected virtual void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("Ground") || coll.gameObject.layer == LayerMask.NameToLayer("Rock"))
        {
            moveUp = true;
            NormalVelocity = goRight ? rUpVelocity : UpVelocity;
            rotationAnim.enabled = true;
        } else if (coll.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            m_Rigidbody.gravityScale = 0;
            m_Rigidbody.velocity = Vector2.zero;
            rotationAnim.DOKill();
            // Setting dropped before Recycle lets OnEnable recognise the reuse and restore state.
            dropped = true;
            this.gameObject.Recycle();
        }
    }
}
