using DG.Tweening;
using UnityEngine;

public class Shukuren : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Called when a tween completes. It only logs.
	/// </summary>
	public void OnTweenComplete()
	{
		Utilities.Log("Test");
	}
}
