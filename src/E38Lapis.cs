/*
 * A timed enemy that counts hits instead of taking damage and pays out candy as the hit count
 * grows. OnEnable restarts the countdown, and Update ticks it down and shows it in whole seconds.
 * The enemy dies when either the hit count reaches _totalHit or the timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class E38Lapis : E38Halo
{
    [SerializeField] private int _totalHit;
    [SerializeField] private int _currentHit;
    [SerializeField] private float _lifeTime;
    private float _countTime;
    [SerializeField] private TextMeshPro _txtTime;

    protected override void OnEnable()
    {
        _countTime = _lifeTime;
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
        // Empties DropInfo once the base start-up coroutine finishes.
        if (DropInfo.Count != 0)
        {
            DropInfo.Clear();
        }
    }

    protected override void GoDie(bool immediately = false, bool dropMaterial = true, bool dropCoin = true, WeaponInfor weaponInfo = null)
    {
        // Passes false for dropCoin, so only the candy spawned in TakeDamage is paid out.
        base.GoDie(immediately, dropMaterial, false, weaponInfo);
        _animation.SetAnimation(_animDead[UnityEngine.Random.Range(0, _animDead.Length)], 1);
        _currentHit = 0;
        _txtTime.text = string.Empty;
    }

    protected override void TakeDamage(WeaponInfor weapon, bool hasDebuff)
    {
        _currentHit++;
        // Does not call the base method, so hits never reduce HP. With _totalHit 9, hits 3 and 6
        // each spawn 3 candy, and hit 9 spawns 3 and then 10 before dying.
        if (_currentHit % 3 == 0)
        {
            DropItemSystem.Instance.SpawnCandy(this, false, 3);
        }
        if (_currentHit >= _totalHit)
        {
            DropItemSystem.Instance.SpawnCandy(this, false, 10);
            GoDie();
        }
    }

    protected override void Update()
    {
        CountDownTime();
        base.Update();
    }

    private void CountDownTime()
    {
        if (_countTime > 0)
        {
            _countTime -= Time.deltaTime;
        }
        _txtTime.text = _countTime.ToString("F0");
        if (_countTime < 0 && _currentHit >= 0)
        {
            // Clamping to 0 stops the countdown, so GoDie fires only once when time runs out.
            _countTime = 0;
            GoDie();
        }
    }
}
