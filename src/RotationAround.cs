using UnityEngine;

/// <summary>
/// Spins this object around its Z axis while enabled.
/// </summary>
public class RotationAround : MonoBehaviour
{
    // Degrees per second; negative turns clockwise.
    [SerializeField] private float speed = 90f;

    private void Update()
    {
        transform.Rotate(0, 0, speed * Time.deltaTime);
    }
}
