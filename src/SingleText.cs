using UnityEngine;
using TMPro;
using DG.Tweening;

public class SingleText : MonoBehaviour {

	// Use this for initialization
	void Start () {
	   
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Fades the sprite to fully transparent over 0.8 s; needs a SpriteRenderer on this object.
    /// </summary>
    public void DoAnimation()
    {
        GetComponent<SpriteRenderer>().DOFade(0, 0.8f);
    }
}
