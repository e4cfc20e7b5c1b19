/*
 * Moves an object with a collider along with the mouse while the button is held. Each frame it
 * places the object on the main camera's ray through the cursor, at the camera distance measured
 * when the button was pressed.
 */
using UnityEngine;

class DragTransform : MonoBehaviour
{
    private float distance;
    private readonly Color mouseOverColor = Color.blue;
    private readonly Color originalColor = Color.yellow;
    private bool dragging = false;

    private void OnMouseEnter()
    {
    }

    private void OnMouseExit()
    {
    }

    private void OnMouseDown()
    {
        // Because the distance is measured from the camera position, the object moves over a
        // sphere around the camera, not over a flat plane.
        distance = Vector3.Distance(transform.position, Camera.main.transform.position);
        dragging = true;
    }

    private void OnMouseUp()
    {
        dragging = false;
    }

    private void Update()
    {
        if (dragging)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 rayPoint = ray.GetPoint(distance);
            transform.position = rayPoint;
        }
    }
}
