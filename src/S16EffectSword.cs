/*
 * A MoveEffect that, once stopped, becomes a grounded sword: its collider turns solid and
 * effector-driven, its layer and sprite change, a ground effect is shown, and it is recycled five
 * seconds later.
 */
using UnityEngine;

public class S16EffectSword : MoveEffect
{
    public Sprite OnGroundSprite;
    public SpriteRenderer Sword;
    public GameObject OnGroundEF;

    /// <summary>
    /// Set by StopMoving and read by S16TileChecker, which stops checking once it is true.
    /// </summary>
    public bool _isOnGround;
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        if (_isOnGround) return;
    }

    public override void Init(bool goRight, Vector3 position, float speed = -1)
    {
        base.Init(goRight, position, speed);
    }

    public override void StopMoving()
    {
        _isOnGround = true;
        base.StopMoving();
        ChangeLayerToGround();
        Invoke("DestroyMe", 5f);
    }

    private void ChangeLayerToGround()
    {
        GetComponent<Collider2D>().isTrigger = false;
        GetComponent<Collider2D>().usedByEffector = true;
        gameObject.layer = 8;
        Sword.sprite = OnGroundSprite;
        OnGroundEF.SetActive(true);
    }
}
