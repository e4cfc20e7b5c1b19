/*
 * Shapes the jump arc by adding extra downward velocity each frame. fallMultiplier applies while
 * falling, and lowJumpMultiplier applies otherwise.
 */
using UnityEngine;

public class JumpBetter : MonoBehaviour
{
    private Rigidbody2D _rigid;
    public float fallMultiplier = 2.5f;
    public float lowJumpMultiplier = 2f;
    // Use this for initialization
    void Awake()
    {
        _rigid = GetComponent<Rigidbody2D>();
    }

    void Start()
    {

    }

    void Update()
    {
        if (_rigid.velocity.y < 0)
        {
            // With fallMultiplier 2.5, this adds 1.5 times Physics2D.gravity each second, on top
            // of the body's own gravity.
            _rigid.velocity += Vector2.up * Physics2D.gravity.y * (fallMultiplier - 1) * Time.deltaTime;
        }
        else
        {
            _rigid.velocity += Vector2.up * Physics2D.gravity.y * (lowJumpMultiplier - 1)  * Time.deltaTime;
        }
    }
}
