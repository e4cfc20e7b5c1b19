using DG.Tweening;
using UnityEngine;

public class StoneDoor : MonoBehaviour
{
	private Rigidbody2D _rigid;

	private BoxCollider2D _boxCollider;

	private void Awake()
	{
		_rigid = GetComponent<Rigidbody2D>();
		_boxCollider = GetComponent<BoxCollider2D>();
	}

	// Use this for initialization
	void Start()
	{	
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.L))
		{
			this.openDoor();
		}
		
	}

	/**
	 * @brief This deactivation  
	 * @param void
	 * @return void
	 * 
	 **/
	public void openDoor()
	{	
		// Kinematic so physics does not fight the tween. Trigger so the player can pass through.
		_rigid.isKinematic = true;
		_boxCollider.isTrigger = true;
		// Slides the door down 4 units over 1.5s.
		var t = transform.position.y - 4;
		transform.DOMoveY(t, 1.5f);

	}
}
