/*
 * Lets a UI element be dragged with the pointer, recording it in the static itemBeingDragged while
 * the drag lasts. When the drag ends, the element snaps back to its start position unless
 * something gave it a new parent during the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandeler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    public static GameObject itemBeingDragged;
    Vector3 startPosition;
    Transform startParent;

    public void OnBeginDrag(PointerEventData eventData)
    {
        itemBeingDragged = gameObject;
        startPosition = transform.position;
        startParent = transform.parent;
        // Turning off raycast blocking lets the pointer reach whatever lies under the dragged
        // item, such as a drop slot. This requires a CanvasGroup on the same object.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        itemBeingDragged = null;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        // A changed parent means a drop target took the item, so its new position is kept.
        if (transform.parent == startParent)
        {
            transform.position = startPosition;
        }
    }
}
