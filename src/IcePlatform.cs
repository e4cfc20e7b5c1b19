/*
 * Moves the platform along its DOTweenPath and spins GearRotation only while the Player tag or a
 * Character-layer object stands on top of it. Both pause when that contact ends.
 */
using UnityEngine;
using DG.Tweening;
public class IcePlatform : MonoBehaviour
{
    public bool Moving;
    DOTweenPath tweenPath;
    [SerializeField]
    RotationAround GearRotation;
    void Awake()
    {
        tweenPath = GetComponent<DOTweenPath>();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void StartMoving()
    {
        // This is called on every frame of contact, so a paused path resumes from where it
        // stopped.
        tweenPath.DOPlay();
        GearRotation.enabled = true;
    }

    void StopMoving()
    {
        tweenPath.DOPause();
        GearRotation.enabled = false;
    }

    protected virtual void OnCollisionStay2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player" || coll.gameObject.layer == LayerMask.NameToLayer("Character"))
        {
            // The other object must be above this pivot. Touching from the side does not start the
            // motion.
            if (coll.transform.position.y > transform.position.y)
            {
                StartMoving();
            }
        }
    }

    protected virtual void OnCollisionExit2D(Collision2D coll)
    {
        // There is no height check here, so any matching object leaving contact from any side
        // pauses the platform.
        if (coll.gameObject.tag == "Player" || coll.gameObject.layer == LayerMask.NameToLayer("Character"))
        {
            StopMoving();
        }
    }
}
