using UnityEngine;

public class Mace : MonoBehaviour
{
	[SerializeField] private Transform _mainMace;
	
	/// <summary>
	/// Degrees per second. Negative values turn the mace the other way.
	/// </summary>
	[SerializeField] [Range (-360, 360)] private float _rotateSpeed = 20;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	void FixedUpdate()
	{
		// Orbits the mace around this object's position, about the z axis.
		_mainMace.RotateAround(transform.position, Vector3.forward, _rotateSpeed * Time.deltaTime);
	}
	
	
}
