/*
 * Rolls this transform around Z in repeated decaying shakes. Shake runs as many passes as times.
 * In each pass shakeDuration decays toward zero and shakeAmount is scaled by the remaining
 * fraction of the start duration. After a pass, the rotation and both values reset and the
 * coroutine waits on Yielder.Get(rate). isStop ends it at the next loop check.
 */
using System.Collections;

using UnityEngine;

public class Shake2dTool : MonoBehaviour {
    public bool isStop;
    public bool runOnStart;
    bool isRunning;
    public float shakeAmount = 0;
    public float shakeDuration = 0;
    float shakePercentage;
    public bool smooth = false;
    public float smoothAmount = 5f;

    float startAmount;
    float startDuration;
    public float times = 1;
    public float rate = 1;

    void Start() {
        if(runOnStart) {
            DoShake();
        }
    }

    void DoShake() {
        startAmount = shakeAmount;
        // Start values are captured on every call, but a second coroutine is never started while
        // one runs.
        startDuration = shakeDuration;
        if(!isRunning)
            StartCoroutine(Shake());
    }

    IEnumerator Shake() {
        isRunning = true;
        // A local copy leaves the times field unchanged for later runs.
        float times = this.times;
        while(times > 0 && !isStop) {
            while(shakeDuration > 0.01f && !isStop) {
                Vector3 rotationAmount = Random.insideUnitSphere * shakeAmount;
                // Zeroing X and Y leaves only a Z roll, which suits 2D.
                rotationAmount.x = 0;
                rotationAmount.y = 0;
                shakePercentage = shakeDuration / startDuration;
                shakeAmount = startAmount * shakePercentage;
                // Lerp by deltaTime shrinks the duration by that fraction each frame, so 1 at
                // deltaTime 0.02 becomes 0.98. The pass ends once the duration drops to 0.01 or
                // below.
                shakeDuration = Mathf.Lerp(shakeDuration, 0, Time.deltaTime);
                if(smooth)
                {
                    transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(rotationAmount), Time.deltaTime * smoothAmount);
                }
                else
                {
                    transform.localRotation = Quaternion.Euler(rotationAmount);
                }
                
                yield return null;
            }
            transform.localRotation = Quaternion.identity;
            shakeDuration = startDuration;
            shakeAmount = startAmount;
            times--;
            yield return Yielder.Get(rate);
        }
        isRunning = false;
    }
}
