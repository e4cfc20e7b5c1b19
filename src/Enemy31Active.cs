/*
 * Wakes the parent Enemy31 whenever any collider leaves this object's trigger.
 */
using UnityEngine;

public class Enemy31Active : MonoBehaviour
{
    public Enemy31 _base;

    private void Start()
    {
        if (!_base)
        {
            _base = GetComponentInParent<Enemy31>();
        }
    }

    private void OnTriggerExit2D(Collider2D hit)
    {
        _base.ActiveBase();
    }
}
