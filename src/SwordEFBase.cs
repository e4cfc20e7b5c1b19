/*
 * Moves a sword effect sideways each frame at moveSpeed. When it collides with anything on the
 * ground mask it zeroes its velocity, freezes its vertical position, drops gravity, becomes a
 * trigger, enables damage, activates its children and is recycled after timeToDestroy.
 */
using UnityEngine;

public class SwordEFBase : MonoBehaviour
{
    public WeaponInfor SwordInfo;
    public bool ActiveDamage;
    public SwordEffectType type;
    bool isGrounded;

    Rigidbody2D _rigid;
    Collider2D _colider;

    public float moveSpeed = 3f;
    public bool GoRight = true;
    public float timeToDestroy = 0.5f;

    void Awake()
    {
        _rigid = GetComponent<Rigidbody2D>();
        _colider = GetComponent<Collider2D>();
    }

    void Start()
    {
        //Flip sprite folow team
        transform.rotation = GoRight ? new Quaternion(0, 0, 0, 0) : new Quaternion(0, 180, 0, 0);
    }

    void Update()
    {
        Vector3 moveDir = GoRight ? Vector3.right : Vector3.left;
        transform.localPosition += moveDir * Time.deltaTime * moveSpeed;
    }

    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (GameManager.Instance._groundMask.Contains(coll.gameObject.layer))
        {
            _rigid.velocity = Vector2.zero;
            _rigid.constraints = RigidbodyConstraints2D.FreezePositionY;
            _rigid.gravityScale = 0;
            // As a trigger it raises no further collision events, while Update keeps sliding it
            // along the ground.
            _colider.isTrigger = true;
            isGrounded = true;
            ActiveDamage = true;

            transform.ActiveAllChilds();
            Invoke("DestroyMe", timeToDestroy);
        }
    }

    private void DestroyMe()
    {
        gameObject.Recycle();
    }

}
