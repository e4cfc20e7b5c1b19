using UnityEngine;
using Sydelio.Common;

/// <summary>
/// Frame opened by Menu.ShowEventPanel; it adds no behaviour to MonoFrame.
/// </summary>
public class EventPanel : MonoFrame {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
