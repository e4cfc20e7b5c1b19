/*
 * Empty MonoBehaviour: Start and Update do nothing on their own.
 */
using UnityEngine;

public class E9Seed : MonoBehaviour
{
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
