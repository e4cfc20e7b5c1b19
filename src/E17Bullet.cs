using UnityEngine;

/// <summary>
/// Enemy17's projectile: flies straight for distance, then goes back to the pool. The player reads
/// Owner's damage when it is hit.
/// </summary>
public class E17Bullet : MonoBehaviour
{
    [SerializeField] private float speed = 8f;

    private float _distanceLeft;
    private bool _goLeft;

    public Enemy Owner { get; private set; }

    public void Init(Enemy17 owner, float distance, bool flipX)
    {
        Owner = owner;
        _distanceLeft = distance;
        _goLeft = flipX;
    }

    private void Update()
    {
        if (Owner == null) return;
        float step = speed * Time.deltaTime;
        transform.position += (_goLeft ? Vector3.left : Vector3.right) * step;
        _distanceLeft -= step;
        if (_distanceLeft <= 0)
        {
            Owner = null;
            gameObject.Recycle();
        }
    }
}
