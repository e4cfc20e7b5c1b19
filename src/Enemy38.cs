using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class Enemy38 : Enemy
{
    #region var

    [Header("Animation")] [SerializeField] [SpineAnimation]
    protected string[] _animDead;

    /// <summary>
    /// Quái con spawn ra khi enemy này chết (k bắt buộc)
    /// </summary>
    [Header("Child")]
    [SerializeField]
    private GameObject _child;

    /// <summary>
    /// Vận tốc cao nhất, cần cho quái con gieo lên cao
    /// </summary>
    [Header("Modified child")]
    [SerializeField]
    private float _highVeloMin = 12;

    [SerializeField] private float _highVeloMax = 16;

    /// <summary>
    /// khoảng cách giữa các con quái con
    /// </summary>
    [SerializeField]
    private float _rangeTileMin = 1;

    [SerializeField] private float _rangeTileMax = 3;

    /// <summary>
    /// khoảng tile đến player để quái con chỉnh trái phải nếu player quá gần
    /// </summary>
    [SerializeField]
    private float _tileToPlayer = 3;

    /// <summary>
    /// num quái con
    /// </summary>
    [SerializeField]
    private int _minNumberChild = 3;

    [SerializeField] private int _maxNumberChild = 5;
    #endregion

    protected override void GoDie(bool immediately = false, bool dropMaterial = true, bool dropCoin = true, WeaponInfor weaponInfo = null)
    {
        base.GoDie(immediately, dropMaterial, dropCoin, weaponInfo);
        // Picks one of the death animations at random; an empty array would make the index
        // invalid.
        _animation.SetAnimation(_animDead[UnityEngine.Random.Range(0, _animDead.Length)], 1f, false, false);
        // Offspring are optional; nothing spawns when no child prefab is set.
        if (_child != null) StartCoroutine(SpawnChild());
    }

    protected override void Update()
    {
        base.Update();
        DoMove();
    }

    /// <summary>
    /// xử lí sinh ra quái nhỏ
    /// </summary>
    private IEnumerator SpawnChild()
    {
        // Offspring appear halfway through the death animation.
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration() / 2);
        // The upper bound is exclusive for ints, so +1 makes _maxNumberChild reachable; with 3 and
        // 5 it yields 3 to 5.
        int numberEnemy = UnityEngine.Random.Range(_minNumberChild, _maxNumberChild + 1);
        var enemy = new GameObject[numberEnemy];
        var pos = transform.localPosition;
        // Lifted slightly so the children spawn above the ground.
        pos.y += 0.25f;
        for (int i = 0; i < numberEnemy; i++)
        {
            enemy[i] = _child.Spawn(transform.parent.transform, pos);
        }

        Jump(enemy);
        yield return null;
    }

    /// <summary>
    /// tạo random khoảng cách giữa các con cần gieo
    /// </summary>
    private void Jump(GameObject[] enemy)
    {
        float distance = PlayerController.Instance.transform.position.x - transform.position.x;
        // The player's offset is kept only within _tileToPlayer tiles (3 tiles is 3.84 units);
        // otherwise the spread is centred on this enemy.
        distance = -_tileToPlayer * 1.28f < distance && distance < _tileToPlayer * 1.28f ? distance : 0;
        for (int i = 0; i < enemy.Length; i++)
        {
            var currentDistance = distance;
            var tileDistance = UnityEngine.Random.Range(_rangeTileMin * 1.28f, _rangeTileMax * 1.28f);
            var highVelocity = UnityEngine.Random.Range(_highVeloMin, _highVeloMax);
            // Flight time up and back to launch height at gravity 19.6; with 14 upward velocity
            // this is about 1.43 s.
            var timeUpToDown = 2 * highVelocity / 19.6f;
            // The first half of the children (integer division, so 2 of 5) go left, the rest
            // right.
            currentDistance += i < enemy.Length / 2 ? -tileDistance : tileDistance;
            // Horizontal speed to cover the distance in that flight time; 2.56 units over 1.43 s
            // is about 1.79.
            var velocityX = currentDistance / timeUpToDown;

            // The child prefab must carry Enemy39 for the launch velocity to apply.
            var child = enemy[i].GetComponent<Enemy39>();
            child.AddForce(new Vector2(velocityX, highVelocity));
        }
    }
}
