/*
 * Moves horizontally in the direction set by Init and mirrors its sprite to match; on hitting the
 * player it spawns a break effect and returns to the pool.
 */
using UnityEngine;

public class Boss2Ball : Bullet
{
    [SerializeField]
    private GameObject _brokenEF;
    [SerializeField]
    private Transform _efSpawnPoint;

    public void Init(Vector3 position, Boss owner, bool right = false)
    {
        this.transform.position = position;
        this.ownerBoss = owner;
        this.goRight = right;
        this.transform.localScale = new Vector3(goRight ? 0.8f : -0.8f, 0.8f);
    }

    protected override void DoMove()
    {
        // The sign of speed always follows goRight, so the sign of its serialized value is
        // ignored.
        speed = goRight ? Mathf.Abs(speed) : -Mathf.Abs(speed);
        this.transform.localPosition += Vector3.right * Time.deltaTime * speed;
    }

    public override void InpactOnPlayer()
    {
        _brokenEF.Spawn(_efSpawnPoint.position);
        this.gameObject.Recycle();
    }
}
