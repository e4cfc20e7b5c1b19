using UnityEngine;

public class ScrollingObject : MonoBehaviour
{
    private Rigidbody2D rb2d;
    public float scrollSpeed = 2f;

    // Use this for initialization
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Velocity is reassigned every frame, so any other change to it lasts one frame. On game
        // over the body is held still.
        if (GameManager.Instance.gameState == GameState.GameOver)
        {
            rb2d.velocity = Vector2.zero;
            return;
        }

        rb2d.velocity = new Vector2(scrollSpeed, 0);
    }
}
