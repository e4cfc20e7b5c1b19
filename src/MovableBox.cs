using UnityEngine;

public class MovableBox : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	void push(Transform trans)
	{
		// Pushes away from the sword side at 5 units/s, plus 2 units/s upward.
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (trans.position.x <= transform.position.x ? 5.0f : -5.0f, 2.0f);
	}
	
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.layer == LayerMask.NameToLayer("Sword"))
		{
			push (coll.transform);
		}
	}
}
