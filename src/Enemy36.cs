using System.Collections;
using Spine.Unity;
using UnityEngine;

public class Enemy36 : Enemy
{
    [SpineAnimation] [SerializeField] private string _animAttack;

    [SerializeField] [Header("MODIFIED ATTACK")]
    private Transform _magicBall;

    private Coroutine _attackCoroutine;

    #region modified variable

    /// <summary>
    /// size check player
    /// </summary>
    [Header("Modified size check player")]
    [SerializeField]
    private float _tileDownCheck = 2;

    [SerializeField] private float _tileUpCheck = 2;

    /// <summary>
    /// Số lượng vòng xoắn tạo ra
    /// </summary>
    [SerializeField]
    private int _numberMagicBall = 3;

    /// <summary>
    /// time tạo ra mỗi cái (dùng cho 3 vòng xoắn)
    /// </summary>
    [Header("time")]
    [SerializeField]
    private float _timeCreateBall = 1;

    /// <summary>
    /// Time sau mỗi lần tấn công
    /// </summary>
    [SerializeField]
    private float _timePerAttack = 1;

    #endregion


    /// <summary>
    /// Check vùng nhìn thấy của quái (hơi cao 1 xíu)
    /// </summary>
    protected override bool CheckPlayerInSight(float range)
    {
        // The box is one tile wide and spans _tileDownCheck + _tileUpCheck + 2 tiles; with 2 and 2
        // it is 6 tiles, 7.68 units.
        Vector2 size = new Vector2(1.28f, (_tileDownCheck + _tileUpCheck + 2) * 1.28f);
        Vector2 pos = new Vector2(_colliderTranform.position.x, _colliderTranform.position.y);
        // Shifts the centre by half the difference of the two extents; equal values keep it
        // centred on the collider.
        pos.y += ((_tileDownCheck - _tileUpCheck) * 1.28f) / 2;
        _hit = Physics2D.BoxCast(pos, size, 0, _animation.skeleton.flipX ? Vector2.left : Vector2.right,
            range * 1.28f, (int) GameManager.Instance._characterMask);
        return _hit.collider != null;
    }

    protected override void Update()
    {
        base.Update();
        if (!isOnGround) return;
        //Khi tối gần quái và không bị quái attack thì sẽ di chuyển
        if (IsTargetInAttackSight)
        {
            // The stored coroutine stays non-null until the cooldown ends, so no second attack
            // starts during the spawn loop or _timePerAttack.
            if (_attackCoroutine == null)
            {
                _attackCoroutine = StartCoroutine(DoRangeAttack());
            }
        }
        else if (!isAttacking)
        {
            DoMove();
        }
    }

    /// <summary>
    /// Tạo 3 vòng xoắn quanh người
    /// </summary>
    protected override IEnumerator DoRangeAttack()
    {
        isAttacking = true;
        _animation.SetAnimation(_animAttack, 1f, false, false);
        // The animation reset runs separately so ball spawning timing does not delay the return to
        // idle.
        StartCoroutine(ResetAnim());
        // Balls begin at the midpoint of the attack animation.
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration() / 2);
        var currentPos = transform.localPosition;
        for (int i = 0; i < _numberMagicBall; i++)
        {
            Transform ball =
                _magicBall.Spawn(transform.parent, currentPos);
            ball.GetComponent<E36MagicBall>().StartFire(!_animation.Skeleton.flipX, this);
            yield return new WaitForSeconds(_timeCreateBall);
        }

        // isAttacking clears before the cooldown, so the enemy may walk while _attackCoroutine
        // still blocks a new attack.
        isAttacking = false;
        yield return new WaitForSeconds(_timePerAttack);
        _attackCoroutine = null;
    }

    private IEnumerator ResetAnim()
    {
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        _animation.SetAnimation("Idle_01");
    }
}
