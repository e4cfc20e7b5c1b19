using UnityEngine;

public class GrowingGround : MonoBehaviour {

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
