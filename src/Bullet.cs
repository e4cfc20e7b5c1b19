/*
 * Moves a projectile horizontally every frame. It recycles the projectile on player impact, on a
 * hit from a matching sword, or after timeToDestroy seconds.
 */
using UnityEngine;

public class Bullet : MonoBehaviour, IEnemyBullet
{
    [HideInInspector] public Enemy ownerEnemy;
    [HideInInspector] public Boss ownerBoss;
    public OwnerBulletType ownerType;
    [SerializeField] protected float speed;
    [SerializeField] protected float timeToDestroy;
    [SerializeField] protected GameObject _destroyedEffect;
    public bool goRight;

    protected virtual void Start()
    {
        // The timed removal skips the destroy effect.
        Invoke("DestroyMeWithoutEF", timeToDestroy);
    }

    protected virtual void Update()
    {
        DoMove();
    }

    public void Init(Enemy enemyOwner, float flySpeed, bool right)
    {
        speed = flySpeed;
        ownerEnemy = enemyOwner;
        goRight = right;
    }

    protected virtual void DoMove()
    {
        // The sign of speed always follows goRight, whatever sign Init received, so speed -5 with
        // goRight true becomes 5. The x scale flips to -0.8 when moving right.
        speed = goRight ? Mathf.Abs(speed) : -Mathf.Abs(speed);
        transform.localScale = new Vector3(goRight ? -0.8f : 0.8f, 0.8f);
        transform.localPosition += Vector3.right * Time.deltaTime * speed;
    }

    public virtual void InpactOnPlayer()
    {
        // Hitting the player removes the bullet and shows its destroy effect.
        DestroyMe(false);
    }

    /**
     * destroy myself and active a destroy effect
     */
    public virtual void DestroyMe()
    {
        if (_destroyedEffect)
        {
            _destroyedEffect.Spawn(transform.position);
        }
        gameObject.Recycle();
    }

    public virtual void DestroyMeWithoutEF()
    {
        gameObject.Recycle();
    }

    /**
    * destroy myself, intermediate parameter to determine if we need to create destroyed effect
    * intermediate = false : create effect
    * intermediate = true : no effect
    */
    public virtual void DestroyMe(bool intermediate)
    {
        if (!intermediate && _destroyedEffect)
        {
            _destroyedEffect.Spawn(transform.position);
        }
        gameObject.Recycle();
    }

    protected virtual void OnTriggerEnter2D(Collider2D coll)
    {
        // The bullet is destroyed only by a Sword-layer collider while the player's current sword
        // has n_Id 14.
        if (coll.gameObject.layer == LayerMask.NameToLayer("Sword") && PlayerController.Instance.GetCharacterSword().n_Id == 14)
        {
            DestroyMe();
        }
    }
}
