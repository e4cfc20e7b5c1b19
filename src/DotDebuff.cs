using System.Collections;
using UnityEngine;

/// <summary>
/// Damage over time on the Enemy or Boss of this object: every rate seconds for duration it takes
/// bValue, under the debuff's particle; then the particle and this component go.
/// </summary>
public abstract class DotDebuff : MonoBehaviour
{
    private GameObject _particle;
    private Coroutine _routine;

    protected abstract GameObject ParticlePrefab { get; }

    public void SetInfor(float duration, float rate, float bValue)
    {
        // A repeat call restarts the debuff with the new values, as FreezeDebuff does.
        if (_routine != null)
        {
            StopCoroutine(_routine);
        }
        if (_particle == null && ParticlePrefab != null)
        {
            _particle = ParticlePrefab.Spawn(transform.position);
            _particle.transform.parent = transform;
            _particle.transform.localScale = Vector3.one;
        }
        _routine = StartCoroutine(Tick(duration, rate > 0 ? rate : 1f, bValue));
    }

    private IEnumerator Tick(float duration, float rate, float bValue)
    {
        var enemy = GetComponent<Enemy>();
        var boss = GetComponent<Boss>();
        for (float time = rate; time <= duration; time += rate)
        {
            yield return new WaitForSeconds(rate);
            if (enemy != null && !enemy.IsDead())
            {
                enemy.TakeDamage(bValue);
            }
            else if (boss != null && !boss.IsDead)
            {
                boss.TakeDamage(bValue);
            }
            else
            {
                break;
            }
        }
        if (_particle != null)
        {
            Destroy(_particle);
        }
        Destroy(this);
    }
}
