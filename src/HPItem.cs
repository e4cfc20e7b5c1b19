/*
 * Health pickup that fades out when collected and is then recycled.
 */
using UnityEngine;
using DG.Tweening;

public class HPItem : MonoBehaviour
{
    [SerializeField] private HPType _type;
    
    //Healing Animation
    public GameObject HealingEFPrefab;

    public int HP = 30;

    public virtual void collectMe()
    {
        // Fades to transparent over 0.5 seconds, then restores full alpha instantly before
        // Recycle, so a reused pickup starts visible.
        GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(delegate {
            GetComponent<SpriteRenderer>().DOFade(1, 0);
            gameObject.Recycle();
        });
    }

    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Ground" || coll.gameObject.tag == "Rock" ||
            coll.gameObject.layer == LayerMask.NameToLayer("Ground") || coll.gameObject.layer == LayerMask.NameToLayer("Rock"))
        {
        }
    }
}
