/*
 * Drives the first ParticleSystem found in its children: it is stopped on Awake, PlayEF faces the
 * effect the way the player faces and plays it, StopEF stops it, and the object deactivates itself
 * once the particle has stopped.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Control the skill's particle effect
/// </summary>
public class SwordParticleController : MonoBehaviour
{
    private ParticleSystem _mainParticle;

    private void Awake()
    {
        _mainParticle = transform.GetComponentInChildren<ParticleSystem>();
        if (_mainParticle)
            _mainParticle.Stop();
    }

    private void Update()
    {
        if (_mainParticle.isStopped)
            gameObject.SetActive(false);
    }

    public void PlayEF()
    {
        if (!_mainParticle)
            return;

        transform.localScale = new Vector3(PlayerController.Instance.transform.localScale.x, 1, 1);
        // A scale x of exactly 1 takes the 0 branch; any other value takes 180.
        transform.rotation = new Quaternion(transform.rotation.x, (transform.localScale.x == 1) ? 0 : 180, transform.rotation.z, transform.rotation.w);
        gameObject.SetActive(true);
        _mainParticle.Play();
    }

    public void StopEF()
    {
        if (!_mainParticle)
            return;

        _mainParticle.Stop();
    }
}
