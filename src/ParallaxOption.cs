/*
 * Marks an object for parallax movement and can save its world position and restore it later.
 */
using UnityEngine;

public class ParallaxOption : MonoBehaviour {

    public bool moveParallax;
    [SerializeField, HideInInspector]
    private Vector3 storedPosition;

    public void SavePosition()
    {
        storedPosition = transform.position;
    }

    public void RestorePosition()
    {
        transform.position = storedPosition;
    }
}
