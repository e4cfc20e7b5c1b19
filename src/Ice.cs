/*
 * Ice projectile driven by timed velocity changes. ChangeVelocity switches to normal speed after
 * 0.1 seconds and to quick speed 0.2 seconds later, choosing right or left vectors by MoveRight.
 * Update writes that velocity to the Rigidbody2D each frame.
 */
using DG.Tweening;
using UnityEngine;

public class Ice : MonoBehaviour
{

    public SpriteRenderer SpriteTop;

    public SpriteRenderer SpriteBot;

    public SpriteRenderer SPriteTrail;

    public GameObject IceBroken;

    //Current Velocity
    private Vector2 CurrentVelocity;

    public Vector2 NormalVelocity;
    public Vector2 QuickVelocity;
    public Vector2 NormalVelocityLeft;
    public Vector2 QuickVelocityLeft;

    private Vector2 force;
    public bool MoveRight = true;

    private Rigidbody2D _rigid;

    private bool isGrounded;

    public bool startMoving;
    private bool changeForce;

    private void Awake()
    {
        _rigid = GetComponent<Rigidbody2D>();
    }

    // Use this for initialization
    private void Start()
    {
        // MoveRight must be set before Start runs. A false value flips the 0.8 scale to face left,
        // replacing any scale set at spawn.
        transform.localScale = new Vector3(MoveRight ? 0.8f : -0.8f, 0.8f, 1f);
    }

    // Update is called once per frame
    private void Update()
    {
        if (isGrounded || !startMoving)
            return;
        // CurrentVelocity stays zero until DoNormalVelocity runs, so a started ice is held still
        // for its first 0.1 seconds.
        _rigid.velocity = CurrentVelocity;
    }

    public void ChangeVelocity()
    {
        Invoke("DoNormalVelocity", 0.1f);
        
    }

    private void DoNormalVelocity()
    {
        CurrentVelocity = MoveRight ? NormalVelocity : NormalVelocityLeft;
        Invoke("DoQuickVelocity", 0.2f);
    }

    private void DoQuickVelocity()
     {
        CurrentVelocity = MoveRight ? QuickVelocity : QuickVelocityLeft;
        
        // Both tweens start together: the trail is enabled when the 0.1-second fade ends and
        // disabled when the 0.2-second colour tween ends.
        SPriteTrail.DOFade(1f, 0.1f).OnComplete(delegate ()
        {
            SPriteTrail.enabled = true;
        });
        
        SPriteTrail.DOColor(Color.white, 0.2f).OnComplete(delegate ()
        {
            SPriteTrail.enabled = false;
        });
    }
    
    private void SpawnBroken()
    {
       ObjectPoolExtensions.Spawn(IceBroken, new Vector3(transform.position.x + 1f, transform.position.y - 1.25f, transform.position.z));
    }
}
