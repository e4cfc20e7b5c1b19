using UnityEngine;

public class IceThornActivator : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The trigger must be a direct child of an IceThornDown. It disables itself so the thorn falls
	/// only once.
	/// </summary>
	private void ActiveIceParent()
	{
		var parent = transform.parent.GetComponent<IceThornDown>();
		if (parent == null)
			return;

		parent.FallDown();
		gameObject.SetActive(false);

	}
	
	private void OnTriggerEnter2D(Collider2D coll)
	{
		// Only the player's layer triggers the fall.
		if (coll.gameObject.layer != LayerMask.NameToLayer("Character")) //Character
			return;
		
		this.ActiveIceParent();
	}
}
