using UnityEngine;

/// <summary>
/// Enemy36's magic ball: flies forward for lifeTime, then goes back to the pool. Its hit boxes
/// (EnemyWeaponDamage) carry the owner's damage.
/// </summary>
public class E36MagicBall : MonoBehaviour
{
    [SerializeField] private float speed = 5f;
    [SerializeField] private float lifeTime = 3f;

    private bool _goRight;
    private float _time = -1;

    public void StartFire(bool goRight, Enemy36 owner)
    {
        foreach (var hit in GetComponentsInChildren<EnemyWeaponDamage>(true))
        {
            hit.EnemyOwner = owner;
            hit.Damage = (int)owner.enemyInfo.CurrentMode.Damage;
        }
        _goRight = goRight;
        _time = lifeTime;
    }

    private void Update()
    {
        if (_time < 0) return;
        transform.position += (_goRight ? Vector3.right : Vector3.left) * speed * Time.deltaTime;
        _time -= Time.deltaTime;
        if (_time < 0)
        {
            gameObject.Recycle();
        }
    }
}
