/*
 * When this object touches a Ground-layer collider that has no PlatformEffector2D, it calls
 * InpactOnPlayer on the Boss2Ball of its parent.
 */
using UnityEngine;

public class CheckGroundLeftRight : MonoBehaviour
{
    protected virtual void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("Ground")) return;
        if (coll.gameObject.GetComponent<PlatformEffector2D>() == null)
        {
            transform.parent.GetComponent<Boss2Ball>().InpactOnPlayer();
        }
    }
}
