/*
 * Flies a pull effect sideways from its Init position until it has covered TileRangeToPull times
 * 1.28 world units, then switches to pulling: the black hole is shown, the sprite hidden, the pull
 * collider enabled half a second later and the object recycled after 1.5 seconds. Start tweens the
 * scale from 0.8 to 1 and then to 2.5, 0.2 seconds each. Movement begins only after Init is
 * called.
 */
using UnityEngine;
using DG.Tweening;

public class S9Effect : MonoBehaviour
{
    public WeaponInfor SwordInfo;
    public SwordEffectType type;

    public GameObject BlackHole;
    public bool GoRight;
    [SerializeField] private Collider2D _collider;
    [SerializeField] private Collider2D _pullingCollider;

    private Vector3 _startPosition;

    private bool moving;

    public float TileRangeToPull = 2f;
    public float Speed = 2f;

    private bool _isPulling;

    private bool playerPullable;

    [SerializeField] private bool isFaceground;

    void Start()
    {
        _pullingCollider.enabled = false;
        transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        transform.DOScale(1f, 0.2f).OnComplete(delegate
            {
                transform.DOScale(2.5f, 0.2f).SetEase(Ease.InOutSine);
            });
    }

    void Update()
    {
        if (moving && GameManager.Instance.gameState == GameState.Playing)
        {
            // Distance is measured on x only from _startPosition; with the default distance of 2,
            // pulling starts once the x gap reaches 2.56.
            if (Mathf.Abs(transform.position.x - _startPosition.x) >= TileRangeToPull * 1.28f && moving)
            {
                DoPulling();
                // Clearing moving stops DoPulling from running again on later frames.
                moving = false;
                return;
            }

            Vector3 moveDir = GoRight ? Vector3.right : Vector3.left;
            transform.localPosition += moveDir * Time.deltaTime * Speed;
        }
    }

    public void Init(Vector3 pos, float distance = 2, Transform parent = null, bool startRight = true, bool playerPullable = false)
    {
        transform.position = pos;
        TileRangeToPull = distance;
        _startPosition = pos;
        if (parent != null)
            transform.parent = parent;
        GoRight = startRight;
        this.playerPullable = playerPullable;
        DoFly();
    }

    // fly from player to its target
    private void DoFly()
    {
        moving = true;
    }

    // pulling process: fx + enable pull collider
    private void DoPulling()
    {
        // fire fx
        BlackHole.SetActive(true);
        GetComponent<SpriteRenderer>().enabled = false;
        // Sets the scale back to 1 before the black hole is shown.
        transform.localScale = new Vector3(1f, 1f, 1f);
        _isPulling = true;
        Invoke("ActivePullingCollider", 0.5f);
        Invoke("DestroyMe", 1.5f);
    }

    private void ActivePullingCollider()
    {
        _pullingCollider.enabled = true;

    }

    private void DestroyMe()
    {
        gameObject.Recycle();
    }
}
