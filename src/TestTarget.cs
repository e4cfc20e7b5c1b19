/*
 * Moves the object by the Horizontal and Vertical input axes at speed units per second, and
 * applies an upward force when Up Arrow is pressed.
 */
using UnityEngine;

public class TestTarget : MonoBehaviour {
	Rigidbody2D rigid;
	[SerializeField]
	float force = 200f;
	[SerializeField]
	float speed = 5f;

	void Start () {
		rigid = GetComponent<Rigidbody2D> ();
	}
		
	// Update is called once per frame
	void Update () {
		transform.Translate (new Vector2 (Input.GetAxis ("Horizontal") * speed * Time.deltaTime, Input.GetAxis ("Vertical") * speed * Time.deltaTime));
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			rigid.AddForce (Vector2.up * force);
		}
	}
}
