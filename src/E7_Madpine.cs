/*
 * Flying enemy with 10 HP that never drops its configured loot; dying by damage or by falling
 * below y = -50 spawns one candy instead.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Fly monster gelly
/// </summary>
public class E7_Madpine : E7Halo
{
    protected override IEnumerator Start()
    {
        _maxHP = 10;
        _currentHp = 10;
        yield return base.Start();
        if (DropInfo.Count > 0)
        {
            DropInfo.Clear();
        }
    }

    protected override void OnDie(WeaponInfor weapon)
    {
        GoDie(false, true, false, weapon);
        DropItemSystem.Instance.SpawnCandy(this,false, 1);
    }

    protected override void Update()
    {
        base.Update();
        // Falling out of the level counts as death and still yields the candy.
        if (transform.position.y< -50f)
        {
            GoDie(false);
            DropItemSystem.Instance.SpawnCandy(this,false, 1);
        }
    }
}
