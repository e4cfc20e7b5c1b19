/*
 * Basic walker: each frame runs the base Update and then the base movement, and it records its
 * spawn point in startPos during Awake.
 */
using System.Collections;
using UnityEngine;

public class Enemy1 : Enemy
{
    protected override void Awake()
    {
        base.Awake();
        startPos   = transform.position;
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void Update()
    {
        base.Update();
        DoMove();
    }
    
    protected override void DoMove()
    {
        base.DoMove();
    }
    
    protected override void OnTriggerEnter2D(Collider2D coll)
    {
        base.OnTriggerEnter2D(coll);
    }
}
