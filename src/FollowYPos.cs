/*
 * Each frame copies the assigned camera's Y onto this object, keeping its own X and fixing Z at 1.
 */
using UnityEngine;

public class FollowYPos : MonoBehaviour
{
    [SerializeField] private Transform _cameraTransform;
    public float smoothTime = 0.3f;
    private Vector3 velocity = Vector3.zero;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Does nothing while no camera is assigned or it was destroyed.
        if (!_cameraTransform) return;
        transform.position = new Vector3(transform.position.x, _cameraTransform.position.y, 1);
    }
}
