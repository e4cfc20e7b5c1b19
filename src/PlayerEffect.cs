/*
 * Plays one animator state for a pooled effect. On each enable it plays animationStateName on
 * layer 0. When that state has run past its end and no transition is running, it recycles the
 * object unless loop is set.
 */
using UnityEngine;

public class PlayerEffect : MonoBehaviour
{
    public string animationStateName = string.Empty;
    public bool loop;
    private Animator _animator;

    void OnEnable()
    {
        // If no Animator is cached yet, it is fetched here before the state is played.
        if (!_animator)
        {
            _animator = GetComponent<Animator>();
        }
        if (_animator)
        {
            _animator.Play(animationStateName, 0);
        }
    }
    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void Start()
    {

    }

    void Update()
    {
        // A normalized time above 1 means the state has finished at least one full run. Skipping
        // transitions avoids reading a state that is being left.
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !_animator.IsInTransition(0))
        {
            hide();
        }
    }

    void hide()
    {
        // For a looping effect, normalized time keeps growing, so this runs every frame and leaves
        // the object in place.
        if (loop)
        {
        }
        else
        {
            gameObject.Recycle();
        }
    }

}
