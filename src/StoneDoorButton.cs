using UnityEngine;

public class StoneDoorButton : MonoBehaviour
{

	[Header ("connect stone Door")] public StoneDoor stoneDoor;
	public BoxCollider2D defaultBox;
	public SpriteRenderer sprite;
	private bool doorOpened;


	// Use this for initialization
	void Awake ()
	{

	}

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Runs on every physics step while an object tagged MovableBox touches the button; openDoor
	/// is called only on the first of these steps.
	/// </summary>
	void OnCollisionStay2D (Collision2D collision)
    {
	    if(collision.gameObject.tag == "MovableBox" && !doorOpened)
	    {
		    doorOpened = true;
		    setActiveState ();
	    }
    }
	void OnCollisionExit2D (Collision2D collision)
    {
	    if(collision.gameObject.tag == "MovableBox")
	    {
		    Utilities.Log("OnCollisionExit2D");
	    }
    }
	/**
	* @brief Determine  state active
	* @param void
	* @return void
	* 
	* 
	**/
	public void setActiveState ()
	{
		// Does nothing when no door is linked.
		if (!stoneDoor)
			return;
		
		StoneDoor stoneLeft3 = stoneDoor as StoneDoor;
		stoneLeft3.openDoor();
	}

	/**
	 * @brief This function belongs to mind set Inative State 
	 * @param void
	 * @return void
	 * 
	 * 
	 **/
	public void setInativeState ()
	{

		// Lowers the collider and sprite height to 0.56, with the collider offset at 0.3.
		defaultBox.offset = new Vector2 (defaultBox.offset.x, 0.3f);
		defaultBox.size = new Vector2 (defaultBox.size.x, 0.56f);
		
		sprite.size = new Vector2 (sprite.size.x, 0.56f);
		Utilities.Log ("setInativeState");
	}

}
