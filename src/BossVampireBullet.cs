/*
 * Caches its Animator on Start and fires the Hide trigger when asked.
 */
using UnityEngine;
public class BossVampireBullet : MonoBehaviour
{
    Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void Hide()
    {
        animator.SetTrigger("Hide");
    }
}
