/*
 * Makes a platform fall. Half a second after the Player tag or a Character-layer object touches it
 * from above, it becomes a dynamic body with gravity scale 2.5. Once it drops below y = -15, it is
 * handed back with Recycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceDropPlatform : MonoBehaviour
{
    Rigidbody2D rigid;
    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position.y < -15)
        {
            gameObject.Recycle();
        }
    }

    IEnumerator SetDrop()
    {
        yield return new WaitForSeconds(0.5f);
        // The body only starts falling here. Until then, it keeps whatever body type it was set up
        // with.
        rigid.bodyType = RigidbodyType2D.Dynamic;
        rigid.gravityScale = 2.5f;
    }

    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player" || coll.gameObject.layer == LayerMask.NameToLayer("Character"))
        {
            if (coll.transform.position.y > transform.position.y)
            {
                // Each contact from above starts another SetDrop. Later ones set the same values
                // again.
                StartCoroutine(SetDrop());
            }
        }
    }
}
