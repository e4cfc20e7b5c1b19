/*
 * A ball that grows into view, rolls sideways at a fixed speed and, when it meets a wall or the
 * path ahead stops, hides itself and calls Boss.Show at its position, spawning a break effect.
 * StartRolling activates the object and starts StartRollingAfter, which scales the ball up,
 * unfreezes the Rigidbody2D and only then sets _isRolling. Update checks the ground every frame,
 * moves the ball only while _isRolling is set, and runs the wall and edge checks only while
 * grounded. CheckOnGround, CheckFaceWall and CheckFaceAir all overwrite the shared _hits array.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine;

 public class E1XBall : MonoBehaviour
{
    public EnemyX1 Boss;

    [SerializeField]
    private Collider2D _collider;
    [SerializeField]
    [Header("prefabs")]
    private GameObject _brokenEF;
    /// <summary>
    /// Shared by all three casts, so it holds only the results of whichever cast ran last.
    /// </summary>
    protected RaycastHit2D[] _hits;
    private Rigidbody2D _rigid;
    private bool _isRolling;
    private bool _rollRightWay;
    private bool _isOnGround;

    private void Awake()
    {
		_rigid = GetComponent<Rigidbody2D>();
    }

    void Start()
    {

    }

    private void Update()
    {
        _isOnGround = CheckOnGround();

        if (!_isRolling)
        {
            return;
        }


        DoRoll();

        if (!_isOnGround)
        {
            return;
        }
        
        CheckFaceWall();

        CheckFaceAir();
    }

    /// <summary>
    /// The object is activated before StartCoroutine because Unity cannot start a coroutine on an
    /// inactive GameObject.
    /// </summary>
    public void StartRolling(bool rightWay)
    {
        gameObject.SetActive(true);
        _rollRightWay = rightWay;
        StartCoroutine(StartRollingAfter());
    }

    public void FreezePosition()
    {
		// Falls back to GetComponent because this may be called while the object is still inactive
		// and Awake has not run.
		if (!_rigid)
        {
			_rigid = GetComponent<Rigidbody2D>();
        }
		_rigid.constraints = RigidbodyConstraints2D.FreezePosition;
    }

    public void UnfreezePosition()
    {
		if (!_rigid)
        {
			_rigid = GetComponent<Rigidbody2D>();
        }
		_rigid.constraints = RigidbodyConstraints2D.None;
    }

    private void DoRoll()
    {
        if (GameManager.Instance.gameState != GameState.Playing)
        {
            return;
        }

        // The ball moves 5 local units per second, so at 60 fps each frame adds about 0.083 units.
        transform.localPosition += (_rollRightWay ? Vector3.right : Vector3.left) * Time.deltaTime * 5;
     }

    IEnumerator StartRollingAfter()
    {
        // A zero-length DOScale snaps the scale to 0.3 and the next tween grows it to 1 over 0.9
        // s. The 1.2 s wait lets that finish before the body is unfrozen and starts rolling.
        transform.DOScale(new Vector3(0.3f, 0.3f, 1), 0);
        transform.DOScale(Vector3.one, 0.9f);
        yield return new WaitForSeconds(1.2f);

        UnfreezePosition();

        _isRolling = true;
        yield return new WaitForSeconds(0.6f);
        ProCamera2DShake.Instance.ShakeUsingPreset(2);
    }

    void ShowBoss()
    {
        gameObject.SetActive(false);
        Boss.Show(transform.position);

        GameObject ef = _brokenEF.Spawn(transform.position);
        // The effect is mirrored on X when the ball rolled left, so it faces the roll direction.
        ef.transform.localScale = _rollRightWay ? Vector3.one : new Vector3(-1, 1, 1);
    }

    protected void CheckFaceWall()
    {
        // The ray starts 0.3 units above the collider's transform and reaches half the collider
        // width plus 0.2, in the roll direction.
        _hits = Physics2D.RaycastAll(new Vector2(_collider.transform.position.x, _collider.transform.position.y + 0.3f), _rollRightWay ? Vector2.right : Vector2.left,
            _collider.bounds.size.x / 2 + 0.2f, GameManager.Instance._groundMask);

        // All() on an empty array is true, so with no hits, or only trigger hits, the ball keeps
        // rolling.
        if (_hits.All(hit => hit.collider.isTrigger)) {
            return;
        }

		_isRolling = false;

        ShowBoss();
    }

    protected void CheckFaceAir()
    {
        var pos = _collider.transform.position;

        // A 0.2 by 0.2 box is placed 0.5 units ahead and cast in the roll direction. If it touches
        // no solid collider, the ball stops and shows the boss.
        _hits = Physics2D.BoxCastAll(new Vector3(_rollRightWay ? pos.x + 0.5f : pos.x - 0.5f, pos.y, pos.z), new Vector2(0.2f, 0.2f), 0, _rollRightWay ? Vector2.right : Vector2.left,
                                     _collider.bounds.size.x / 2 + 0.2f, GameManager.Instance._groundMask);

        if (_hits.Where(t=> t.collider != null).Where(t => !t.collider.isTrigger).Any())
        {
            return;
        }

        if (!_isOnGround)
        {
            return;
        }
        
        _isRolling = false;

        ShowBoss();
    }

    protected virtual bool CheckOnGround()
    {
        // With no GameManager the ball counts as grounded.
        if (!GameManager.Instance)
        {
            return true;
        }

        // A 0.2 by 0.1 box is cast 0.1 units straight down; only non-trigger ground colliders
        // count.
        _hits = Physics2D.BoxCastAll(_collider.transform.position, new Vector2(0.2f, 0.1f), 0, Vector2.down, 0.1f, GameManager.Instance._groundMask);
        return _hits.Where(t=> t.collider != null).Where(t => !t.collider.isTrigger).Any();
    }
}
