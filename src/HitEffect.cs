/*
 * Hit flash combining an Animator and a slash particle system. Both stay off from Awake until Show
 * starts them, and the object is recycled _timeToRecycle seconds later.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour {

    private Animator _animator;
    [SerializeField] private ParticleSystem _slashEF;

    [SerializeField] private float _timeToRecycle = 0.2f;

    private void Awake()
    {
        if (!_animator)
            _animator = GetComponent<Animator>();
        // A slash system not set in the Inspector is looked up with GetComponentInChildren.
        if (!_slashEF)
            _slashEF = transform.GetComponentInChildren<ParticleSystem>();

        _animator.enabled = false;
        _slashEF.Stop();
    }

    private void Reset()
    {
        gameObject.Recycle();
    }

    public void Show()
    {
        _animator.enabled = true;
        _animator.Play(0);
        _slashEF.Play();
        Invoke("Reset", _timeToRecycle);
    }
}
