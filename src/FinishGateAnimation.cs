/*
 * Bobs the object endlessly between its starting height and _yPos above it, taking _time for each
 * leg with the chosen ease.
 */
using UnityEngine;
using DG.Tweening;

public class FinishGateAnimation : MonoBehaviour
{
    Vector3 _position;

    [SerializeField]
    float _yPos = 1f;

    [SerializeField]
    float _time = .5f;

    [SerializeField]
    DG.Tweening.Ease _easyType = Ease.InOutQuint;

    void Start()
    {
        _position = transform.position;

        DoAnimation();
    }

    void DoAnimation()
    {
        transform.DOMoveY(_yPos + _position.y, _time).SetLoops(-1, LoopType.Yoyo).SetEase(_easyType);
    }
}
