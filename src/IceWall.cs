/*
 * A breakable wall. Each trigger from the Sword layer costs one DestroyStack, shows a hit effect
 * and flashes WhiteMat for 0.1 s. The wall is recycled when the stack reaches zero. An S7 effect
 * on the SwordEffectSkill layer recycles it at once.
 */
using System.Collections;
using UnityEngine;

public class IceWall : MonoBehaviour
{
    public Material WhiteMat;
    public Material DefaultMat;
    public int DestroyStack = 3;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator TakeDamage()
    {
        // With the default of 3, the third sword hit removes the wall.
        DestroyStack--;
        EffectManager.Instance.ShowHitEffect(transform.position);
        GetComponent<Renderer>().material = WhiteMat;
        yield return new WaitForSeconds(0.1f);
        GetComponent<Renderer>().material = DefaultMat;
        // The check comes after the flash, so the last hit is still seen before the wall goes.
        if (DestroyStack <= 0)
        {
            gameObject.Recycle();
        }
    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("SwordEffectSkill"))
        {
            // The SwordEFBase is read from the trigger's parent. A parent without one is ignored.
            var swordEF = coll.transform.parent.GetComponent<SwordEFBase>();
            if(swordEF == null){
                return;
            }
            if (swordEF.type == SwordEffectType.S7)
            {
                gameObject.Recycle();
            }
        }
        else if (coll.gameObject.layer == LayerMask.NameToLayer("Sword"))
        {
            StartCoroutine(TakeDamage());
        }
    }
}
