/*
 * A seed placed in the level that, when touched by a trigger on the SwordEffectSkill layer, spawns
 * an Enemy9 with Turn 0 at its position and recycles itself.
 */
using DG.Tweening;
using UnityEngine;

public class UnsummonSeedController : MonoBehaviour
{
    public GameObject Enemy9;


    void Start()
    {
        
    }

    private void Grow()
    {
        var target = Enemy9.Spawn(transform.position);

        var ef = target.GetComponent<Enemy9>();
        ef.Turn = 0;
        
        gameObject.Recycle();
    }

    protected virtual void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.layer !=  LayerMask.NameToLayer("SwordEffectSkill")) return;
        
        Grow();
    }
}
