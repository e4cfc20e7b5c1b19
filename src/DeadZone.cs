/*
 * Holds a camera reference in _mainCamera; Start does nothing.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour
{
	public Camera _mainCamera;
	
	void Start()
	{
		
	}
}
