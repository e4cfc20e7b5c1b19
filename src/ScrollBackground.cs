/*
 * Scrolls a sprite against a target rigidbody's horizontal speed and wraps it by its own width. A
 * child copy placed one width to the right fills the gap.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ScrollBackground : MonoBehaviour {

    private float initPos;
	public float speed;
    public Rigidbody2D target;
	// Use this for initialization
	void Start () {
        initPos = transform.localPosition.x;

        GameObject go = (GameObject)GameObject.Instantiate(gameObject);
        // Removing the script stops the copy from cloning itself, so it just moves along with this
        // parent.
        Destroy(go.GetComponent<ScrollBackground>());        
        go.transform.SetParent(transform);
        go.transform.localPosition = new Vector3(getWidth(), 0, 0);
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        float velX = target.velocity.x;
		transform.Translate(new Vector3(-speed * velX, 0,0) * Time.deltaTime);

		float currentWidth = getWidth();
		if(velX > 0){
			// Wraps forward once the sprite has moved more than one width left of its start, and
			// back once it is right of the start.
			if(initPos - transform.localPosition.x > currentWidth){
				transform.Translate(new Vector3(currentWidth,0,0));
			}
		}
		else{
			if(initPos - transform.localPosition.x < 0){
				transform.Translate(new Vector3(-currentWidth,0,0));
			}
		}
	}


	float getWidth(){
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		return spriteRenderer.bounds.size.x;  
	}

}
