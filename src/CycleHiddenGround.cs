/*
 * Shows and hides Ground forever. Ground is hidden at start, and after _startDelay it is shown for
 * _showTime, then hidden for _hiddenTime, over and over.
 */
using System.Collections;
using UnityEngine;

public class CycleHiddenGround : MonoBehaviour
{
    [SerializeField]
    GameObject Ground;
    [SerializeField]
    [Header("Setting")]
    private float _startDelay;
    [SerializeField]
    private float _showTime;
    [SerializeField]
    private float _hiddenTime;
    private void Start()
    {
        Ground.SetActive(false);
        Invoke("RunAction", _startDelay);
    }

    private void RunAction()
    {
        StartCoroutine(DoAction());
    }

    private IEnumerator DoAction()
    {
        Ground.SetActive(true);
        yield return new WaitForSeconds(_showTime);
        Ground.SetActive(false);
        yield return new WaitForSeconds(_hiddenTime);
        // Each pass starts a fresh coroutine instead of looping. For example, 2 s shown plus 1 s
        // hidden gives a 3 s period.
        StartCoroutine(DoAction());
    }
}
