/*
 * Falling ice thorn trap that hangs with zero gravity until FallDown is called. FallDown plays its
 * animation for 0.5 seconds, clears the rotation and sets gravity scale to 2. The thorn recycles
 * itself once it falls below y -15 or touches a DeadZone-layer trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceThornDown : DamageTrap
{
	private Rigidbody2D rigid;
	private Animator anim;

	void Awake()
	{
		rigid = GetComponent<Rigidbody2D>();
		anim = GetComponent<Animator>();
	}
	void Start ()
	{
		rigid.gravityScale = 0;
	}

	// Update is called once per frame
	void Update () {
		if (transform.position.y < -15)
		{
			gameObject.Recycle();
		}
	}

	public void FallDown()
	{
		StartCoroutine(StartFalling());
	}

	IEnumerator StartFalling()
	{
		this.anim.enabled = true;
		
		yield return new WaitForSeconds(0.5f);
		
		this.anim.enabled = false;
		this.transform.eulerAngles = new Vector3(0, 0, 0);
		rigid.gravityScale = 2f;
	}

	private void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.layer == LayerMask.NameToLayer("DeadZone"))
		{
			gameObject.Recycle();
			return;
		}
	}
}
