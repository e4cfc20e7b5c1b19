/*
 * Turns a platform into one that vanishes after being stood on. When the Player tag or a
 * Character-layer object touches it from above, setInvisableLoop waits, blinks three times, hides
 * the platform and turns its collider off, then fades it back in. A DOTween callback chain times
 * the hidden phase. _isProgressing is set when a cycle starts and cleared only in the last
 * callback, so contacts during a cycle start nothing new.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
public class AutoHideCloud : MonoBehaviour
{
    private Collider2D _collider;
    private RaycastHit2D[] _hits;
    private readonly bool _isInVisableLoop;
    private SpriteRenderer _spriteRenderer;
    public bool IsPlayerOnGround = false;
    private bool _isProgressing;
    [SerializeField]
    ParticleSystem _hideParticle;
    [SerializeField]
    ParticleSystem _showParticle;
    [SerializeField]
    float _timeToHide = 1.5f;
    [SerializeField]
    float _timeToShow = 2f;
    [SerializeField]
    private float _timeToSwitchStatus = 0.2f;
    // Use this for initialization
    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _collider = GetComponent<Collider2D>();
    }

    void Start()
    {

    }

    void Update()
    {
    }

    /// <summary>
    /// With the default values, the collider is back 4.5 s after the trigger: 1.5 wait, plus 6 ×
    /// 0.1 blink, plus 0.2 fade-out, plus 2 hold, plus 0.2 fade-in.
    /// </summary>
    public IEnumerator setInvisableLoop()
    {
        if (_isProgressing)
        {
            yield break;
        }
        _isProgressing = true;
        yield return new WaitForSeconds(_timeToHide);
        float timeToBlink = .1f;
        for (int i = 0; i < 3; i++)
        {
            // A zero duration sets the alpha at once, so each blink is an instant hide and show.
            _spriteRenderer.DOFade(0, 0);
            yield return new WaitForSeconds(timeToBlink);
            _spriteRenderer.DOFade(1, 0);
            yield return new WaitForSeconds(timeToBlink);
        }
        _hideParticle.Play();
        // The collider turns off as the fade-out starts, so anything on top drops straight away.
        _collider.enabled = false;
        _spriteRenderer.DOFade(0, _timeToSwitchStatus).OnComplete(() =>
        {
            // Fading from 0 to 0 changes nothing on screen and only works as a timed wait of
            // _timeToShow.
            _spriteRenderer.DOFade(0, _timeToShow).OnComplete(() =>
            {
                _spriteRenderer.DOFade(1, _timeToSwitchStatus).OnComplete(() =>
                {
                    _collider.enabled = true;
                    // The flag is cleared only after the collider is back, so no new cycle can
                    // start while the platform is hidden.
                    _isProgressing = false;
                });
            });
        });
    }

    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player" || coll.gameObject.layer == LayerMask.NameToLayer("Character"))
        {
            // The other object's pivot must be above this pivot, so side bumps do not start the
            // cycle.
            if (coll.transform.position.y > transform.position.y && !_isProgressing)
            {
                StartCoroutine(setInvisableLoop());
            }
        }
    }

    protected virtual void OnCollisionStay2D(Collision2D coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("Character"))
        {
            if (coll.transform.position.y > transform.position.y)
            {
                // This runs on every frame of contact. Repeated starts end at the coroutine's own
                // _isProgressing check.
                StartCoroutine(setInvisableLoop());
            }
        }
    }
}
