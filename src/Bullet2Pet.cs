/*
 * Flies a projectile from where it starts toward a target over a set time, turning it to face the
 * target, then destroys it and runs a completion callback. SetupData stores the target, flag,
 * duration and callback and starts the flight at once, so every value must be given in that one
 * call.
 */
using UnityEngine;
public class Bullet2Pet : MonoBehaviour
{
    private bool allowableMove;
    private Transform Target;
    private float durationMoveToTarget;
    private System.Action OnFinishMove;
    public void SetupData(Transform target, bool allow, float duration, System.Action onFinishMove)
    {
        Target = target;
        allowableMove = allow;
        durationMoveToTarget = duration;
        OnFinishMove = onFinishMove;
        OnAttack();
    }

    private void OnAttack()
    {
        // The bullet is dropped without flying only when the flag is false and there is also no
        // target.
        if (!allowableMove && Target == null)
        {
            Destroy(gameObject);
            return;
        }

        LookAt2D(Target);
        MoveToTarget(Target, durationMoveToTarget, () =>
        {
            allowableMove = false;
            if (gameObject.activeInHierarchy)
                OnFinishMove?.Invoke();
            gameObject.SetActive(false);
        });
    }

    private void LookAt2D(Transform target)
    {
        Vector3 dir = target.position;
        Vector3 myPos = transform.position;
        dir.x -= myPos.x;
        dir.y -= myPos.y;

        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Adding 90 degrees turns the sprite so that its local downward axis points at the target.
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle + 90));
    }

    private void MoveToTarget(Transform target, float dur, System.Action onComplete)
    {
        StartCoroutine(moveToTarget(target, dur, onComplete));
    }

    System.Collections.IEnumerator moveToTarget(Transform target, float dur, System.Action onComplete)
    {
        Vector2 posCached = transform.position;
        float timeRun = 0;
        while (timeRun <= dur)
        {
            if (target == null)
            {
                Destroy(this.gameObject);
                yield break;
            }

            // The aim point sits half a unit left of and one unit above the target's pivot. For
            // example, a target at (3, 2) gives an aim point of (2.5, 3).
            Vector3 vec = new Vector3(target.position.x - 0.5f, target.position.y + 1, target.position.z);
            transform.position = Vector2.Lerp(posCached, vec, timeRun / dur);
            timeRun += Time.deltaTime;
            yield return null;
        }

        if (target != null)
            transform.position = target.position;
        // Destroy takes effect at the end of the frame, so the callback below still runs.
        Destroy(this.gameObject);

        onComplete?.Invoke();
    }
}
