/*
 * Deactivates its GameObject _activeDuration seconds after each enable.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour
{
    [SerializeField]
    private float _activeDuration = 5f;

    private void OnEnable()
    {
        Invoke("Hide", _activeDuration);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
