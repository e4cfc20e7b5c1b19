/*
 * Moves an effect sideways at Speed while the game state is Playing, once Init has set its
 * direction, mirrored scale and position and allowed movement. StopMoving halts it, and with
 * AutoDestroy set the object is recycled TimeToDestroy seconds after Start.
 */
using UnityEngine;

public class MoveEffect : MonoBehaviour
{
    protected bool _goRight;
    protected bool _allowMoving;

    public float Speed = 2f;
    public bool AutoDestroy = true;
    public float TimeToDestroy = 2f;

    protected virtual void Start()
    {
        if (AutoDestroy)
            Invoke("DestroyMe", TimeToDestroy);
    }

    protected virtual void Update()
    {
        // This check pauses only the movement; the Invoke timer set in Start keeps counting.
        if (GameManager.Instance.gameState != GameState.Playing || !_allowMoving) return;

        Vector3 moveDir = _goRight ? Vector3.right : Vector3.left;
        transform.localPosition += moveDir * Time.deltaTime * Speed;
    }

    public virtual void Init(bool goRight, Vector3 position, float speed = -1f)
    {
        // A negative speed, the default, keeps the Speed already set on the component.
        if (speed >= 0) Speed = speed;
        _goRight = goRight;
        transform.localScale = _goRight ? Vector3.one : new Vector3(-1, 1, 1);
        transform.position = position;

        _allowMoving = true;
    }

    public virtual void StopMoving()
    {
        _allowMoving = false;
    }


    protected virtual void DestroyMe()
    {
        gameObject.Recycle();
    }
}
