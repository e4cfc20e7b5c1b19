/*
 * Throws a boomerang sideways from its launch point, then homes it back to a point just above the
 * player, spinning its child transform every frame. Init must run before Update does anything
 * useful, because it sets the sprite, the target player and both positions. When the boomerang
 * comes back close enough, it notifies PlayerController and recycles itself.
 */
using UnityEngine;

public class Boomerang : MonoBehaviour
{
    [SerializeField] private Transform _child;
    [SerializeField] private int _moveSpeed = 10;
    [SerializeField] private int _rotatesSpeed = 100;

    public Transform Player;

    private SpriteRenderer _spriteRen;
    public float Distance = 3f;

    private bool _isMoveFar;
    private Vector3 _startPosition;
    private Vector3 _targetPosition;

    private void Awake()
    {
        _spriteRen = transform.GetComponentInChildren<SpriteRenderer>();
    }

    private void Update()
    {
        if (_isMoveFar)
        {
            MoveFar();
        }
        else
        {
            MoveBack();
        }

        // The spin runs in both phases, at _rotatesSpeed degrees per second about the Z axis.
        _child.eulerAngles += _rotatesSpeed * Vector3.forward * Time.deltaTime;
    }

    public void Init(Sprite sprite, Vector3 pos, Transform target, bool startRight)
    {
        _spriteRen.sprite = sprite;
        _spriteRen.transform.localScale = Vector3.one * 0.5f;
        Player = target;
        transform.position = pos;

        _isMoveFar = true;
        _startPosition = transform.position;
        // For example, pos (0,0,0) with startRight false and Distance 3 gives a target of
        // (-3,0,0).
        _targetPosition = transform.position + (startRight ? Vector3.right : Vector3.left) * Distance;
    }

    private void MoveFar()
    {
        transform.position = Vector3.MoveTowards(transform.position, _targetPosition, Time.deltaTime * _moveSpeed);
        // The target climbs 2 units per second, so the outward path curves upward. The switch back
        // checks only horizontal distance.
        _targetPosition += Vector3.up * Time.deltaTime * 2;
        if (Mathf.Abs(Mathf.Abs(transform.position.x - _startPosition.x) - Distance) < .1f)
        {
            _isMoveFar = false;
        }
    }

    private void MoveBack()
    {
        transform.position = Vector3.MoveTowards(transform.position, Player.position + Vector3.up * .25f, Time.deltaTime * _moveSpeed);
        transform.position += Vector3.up * Time.deltaTime * 2;

        // A catch needs x within 0.5 of the aim point and y less than 0.3 above it; being below it
        // also counts.
        if (Mathf.Abs(transform.position.x - GetPlayerPos().x) <= 0.5f)
        {
            if (transform.position.y - GetPlayerPos().y < .3f)
            {
                PlayerController.Instance.BoomerangComback();
                gameObject.Recycle();
            }
        }
    }

    private Vector3 GetPlayerPos()
    {
        return Player.position + Vector3.up * .25f;
    }
}
