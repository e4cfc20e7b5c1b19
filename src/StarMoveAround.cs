/*
 * Orbits a star at Radius around a target, advancing the angle at rotateSpeed degrees per second.
 * Init hides the star and schedules StartMove after a delay; StartMove places it on the orbit,
 * shows it and its particle, and enables the trail half a second later. Disappear turns off the
 * visuals and fires the Animator's Disappear trigger, while StopMove runs the callback given to
 * Init and recycles the star.
 */
using System;
using UnityEngine;

public class StarMoveAround : MonoBehaviour
{
    [SerializeField]
    private float Radius = 2f;

    [SerializeField]
    private Transform _target;

    [SerializeField]
    private float _delayTime;

    private float rotateSpeed = 100f;

    [SerializeField]
    private GameObject _particle;

    [SerializeField]
    private GameObject _trail;

    private Animator _anim;

    private Vector2 _centre;
    private float _angle;
    private bool _move;

    private Action onDisappearCallback;

    private void Awake()
    {
        _anim = GetComponent<Animator>();
    }

    private void Update()
    {
        if (!_move) return;

        // The centre is read every frame, so the orbit follows a moving target.
        _centre = _target.position;
        _angle += rotateSpeed * Time.deltaTime;

        UpdatePosition();
    }

    /// <summary>
    /// Init star movement with parent's information (include rotation and delay time)
    /// </summary>
    public void Init(Transform target, float angle, float delayTime, bool rightFace, Action triggerEnemyCallback)
    {
        _target = target;
        onDisappearCallback = triggerEnemyCallback;
        _angle = angle;
        // A positive speed, when facing right, runs the orbit clockwise; facing left reverses it.
        rotateSpeed *= rightFace ? 1 : -1;
        gameObject.SetActive(false);

        Invoke("StartMove", delayTime);
    }

    /// <summary>
    /// Update star position to follow its parent
    /// </summary>
    private void UpdatePosition()
    {
        // Angle 0 puts the star straight above the centre at (0, Radius) and 90 puts it to the
        // right at (Radius, 0), so a growing angle moves clockwise.
        var orbit = new Vector2(Mathf.Sin(_angle * Mathf.Deg2Rad), Mathf.Cos(_angle * Mathf.Deg2Rad)) * Radius;
        transform.position = _centre + orbit;
    }

    private void ResetVariables()
    {
        _centre = _target.position;
        _trail.SetActive(false);
        _particle.SetActive(false);
        UpdatePosition();
    }

    private void StartMove()
    {
        ResetVariables();
        gameObject.SetActive(true);
        _particle.SetActive(true);
        _move = true;
        Invoke("EnableTrail", 0.5f);
    }

    private void EnableTrail()
    {
        // Skips the trail if Disappear has already turned the particle off during the delay.
        if (_particle.activeSelf)
            _trail.SetActive(true);
    }

    public void StopMove()
    {
        _move = false;
        if (onDisappearCallback != null)
            onDisappearCallback.Invoke();
        DestroyMe();
    }

    public void Disappear()
    {
        _particle.SetActive(false);
        _trail.SetActive(false);
        _anim.SetTrigger("Disappear");
    }

    private void DestroyMe()
    {
        gameObject.Recycle();
    }
}
