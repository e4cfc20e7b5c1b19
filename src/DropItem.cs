using UnityEngine;

/// <summary>
/// A material, coin or mini-mode item lying in the level. The player picks it up once it has landed.
/// </summary>
public class DropItem : MonoBehaviour
{
    public MaterialInfor _info;
    public DropItemType Type;
    public bool isCollected;
    public bool isFalling;

    protected virtual void OnEnable()
    {
        isCollected = false;
        isFalling = true;
    }

    public void Init(MaterialInfor info)
    {
        _info = info;
        Type = DropItemType.MATERIAL;
        var render = GetComponent<SpriteRenderer>();
        if (render != null)
        {
            render.sprite = Global.Instance.SpriteCache.GetDropItemIcon(info.Id);
        }
    }

    public void Init(MiniModeTargetItem type)
    {
        _info = null;
        Type = DropItemType.MINIMODE_ITEM;
        var target = GetComponent<MiniModeDropItem>();
        if (target != null)
        {
            target.Type = type;
        }
    }

    public virtual void collectMe()
    {
        gameObject.Recycle();
    }

    /// <summary>
    /// Landing on ground or rock, matched by tag or by layer as HPItem does.
    /// </summary>
    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Ground" || coll.gameObject.tag == "Rock" ||
            coll.gameObject.layer == LayerMask.NameToLayer("Ground") || coll.gameObject.layer == LayerMask.NameToLayer("Rock"))
        {
            isFalling = false;
        }
    }
}
