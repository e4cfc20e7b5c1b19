using UnityEngine;

/// <summary>
/// Bomb thrown forward by Enemy15 and Enemy33: it flies for flyTime, then bursts. Its hit boxes
/// (EnemyWeaponDamage) carry the thrower's damage, which the player reads on contact.
/// </summary>
public class E15Bomb : MonoBehaviour
{
    [SerializeField] private Vector3 startOffset = new Vector3(0, 2f, 0);
    [SerializeField] private float speed = 4f;
    [SerializeField] private float flyTime = 1f;
    [SerializeField] private GameObject explodeEffect;

    private bool _flying;
    private bool _goLeft;
    private float _time;

    /// <summary>
    /// Thrown by the boss it is parented to; later turns fly farther.
    /// </summary>
    public void Init(bool flipX, int bossDamage, int turnIndex)
    {
        transform.localPosition = startOffset;
        if (DropItemSystem.Instance != null)
        {
            transform.SetParent(DropItemSystem.Instance.transform, true);
        }
        Throw(flipX, bossDamage, flyTime * (1 + turnIndex));
    }

    public void Init(Vector3 pos, bool flipX, int damage)
    {
        transform.position = pos;
        Throw(flipX, damage, flyTime);
    }

    private void Throw(bool flipX, int damage, float time)
    {
        foreach (var hit in GetComponentsInChildren<EnemyWeaponDamage>(true))
        {
            hit.Damage = damage;
        }
        _goLeft = flipX;
        _time = time;
        _flying = true;
    }

    private void Update()
    {
        if (!_flying) return;
        transform.position += (_goLeft ? Vector3.left : Vector3.right) * speed * Time.deltaTime;
        _time -= Time.deltaTime;
        if (_time <= 0)
        {
            _flying = false;
            if (explodeEffect != null)
            {
                explodeEffect.Spawn(transform.position);
            }
            gameObject.Recycle();
        }
    }
}
