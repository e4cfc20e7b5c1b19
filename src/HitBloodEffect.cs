/*
 * Blood particle burst held stopped from Awake until Show plays it, then recycled after
 * _timeToRecycle seconds, one by default.
 */
using UnityEngine;

public class HitBloodEffect: MonoBehaviour
{
    private ParticleSystem _particle;
    [SerializeField] private float _timeToRecycle = 1f;

    private void Awake()
    {
        if (!_particle)
            _particle = GetComponent<ParticleSystem>();
        _particle.Stop();
    }

    private void Reset()
    {
        gameObject.Recycle();
    }

    public void Show()
    {
        _particle.Play();
        Invoke("Reset", _timeToRecycle);
    }
}
