/*
 * Loops a ground tile: once it has scrolled left past its own collider width, it jumps forward by
 * two widths.
 */
using UnityEngine;

public class RepeatingBackground : MonoBehaviour
{
    private BoxCollider2D groundCollider;
    private float groundHorizontalLength;

    private void Awake()
    {
        groundCollider = GetComponent<BoxCollider2D>();
        groundHorizontalLength = groundCollider.size.x;
    }

    // Update is called once per frame
    void Update()
    {
        if(transform.localPosition.x < -groundHorizontalLength)
        {
            RepositionBackground();
        }
    }

    private void RepositionBackground()
    {
        // For example, with a width of 10, a tile at local x -10.1 moves to 9.9.
        Vector2 groundOffSet = new Vector2(groundHorizontalLength * 2f, 0);
        transform.localPosition = (Vector2)transform.localPosition + groundOffSet;
    }
}
