/*
 * Plays the "ShowingEF" Animator state on every enable, fetching the Animator only on the first
 * enable.
 */
using UnityEngine;

public class AutoPlayOnEnable : MonoBehaviour
{
    Animator _anim;

    private void OnEnable()
    {
        if(!_anim)
            _anim = GetComponent<Animator>();
        _anim.Play("ShowingEF");
    }
    // Use this for initialization
    void Start () {
    }
}
