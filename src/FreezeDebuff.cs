/*
 * Freezes the Enemy on this object for a set time while an ice particle effect plays, then
 * unfreezes it and removes both the effect and this component. SetInfor clears any running freeze
 * before it starts a new one. A monster-killed listener removes the effect early if its own enemy
 * dies.
 */
using Sydelio.Common;
using System.Collections;
using UnityEngine;
public class FreezeDebuff : MonoBehaviour
{
    private float _duration;
    private bool _started;
    private Enemy enemy;
    private GameObject _particle;
    private Coroutine _freezeRoutine;

    void Start()
    {
        EventDispatcher.AddListener(EventID.MONSTER_KILLED, OnEnemyDie);
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventID.MONSTER_KILLED, OnEnemyDie);
    }

    public void SetInfor(float duration)
    {
        Reset();
        _freezeRoutine = StartCoroutine(Freeze(duration));
    }

    private void OnEnemyDie(object value)
    {
        Enemy enemy = value as Enemy;
        if (enemy != null && this.enemy == enemy)
        {
            if (_particle)
                Destroy(_particle.gameObject, 0.1f);
        }
    }

    private void Reset()
    {
        if (_particle)
        {
            Destroy(_particle.gameObject, 0.1f);
        }

        if (_freezeRoutine != null)
            StopCoroutine(_freezeRoutine);
    }


    IEnumerator Freeze(float duration)
    {
        _particle = Global.Instance.PrefabCache.IceDebuff.Spawn(transform.position);
        _particle.transform.parent = transform;
        _particle.transform.localScale = Vector3.one;

        for (int i = 0; i < _particle.transform.childCount; i++)
        {
            _particle.transform.GetChild(i).localPosition = Vector3.zero;
        }

        ParticleSystem p = _particle.GetComponent<ParticleSystem>();
        var pMain = p.main;
        // Particles live 0.1 seconds less than the freeze, so a 2-second freeze gives particles
        // that last 1.9 seconds.
        pMain.startLifetimeMultiplier = duration - 0.1f;

        enemy = transform.GetComponent<Enemy>();
        enemy.FreezeMotion();
        yield return new WaitForSeconds(duration);
        enemy.UnfreezeMotion();
        DestroyImmediate(_particle.gameObject);
        // Removes this component itself, so a later freeze needs a new FreezeDebuff on the enemy.
        DestroyImmediate(this);
    }
}
