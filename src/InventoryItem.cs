/*
 * A single inventory slot view, generic in T with no use of T in its members, that switches its
 * own selected look and a passive-lock overlay. OnItemSelected moves a shared selection card into
 * the slot and swaps the corner icon against the black mask. OnLockPassive and UnLockPassive show
 * or hide the lock overlay, guarded by one flag.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class InventoryItem<T> : MonoBehaviour
{
    [SerializeField] protected Image mainIcon;
    [SerializeField] protected Image cornerIcon;
    [SerializeField] protected Image blackMaskIcon;
    [SerializeField] protected Image clockIcon;
    [SerializeField] protected Image lockLock;
    [SerializeField] protected Image lockPassive;
    [SerializeField] protected TextMeshProUGUI timeCountDown;
    /// <summary>
    /// Lets OnLockPassive and UnLockPassive act only on a real change of state, so repeated calls
    /// with the same state do nothing.
    /// </summary>
    private bool isLock = false;

    public void OnItemSelected(bool state, RectTransform selectCard = null)
    {
        if (state && selectCard != null)
        {
            selectCard.gameObject.SetActive(true);
            // The one card is reparented here from whichever slot held it before; setting it first
            // sibling draws it behind this slot's other children.
            selectCard.transform.SetParent(transform);
            selectCard.transform.SetAsFirstSibling();
            selectCard.transform.localPosition = Vector2.zero;
            selectCard.transform.localScale = Vector2.one;
            // Anchors at (0,0) and (1,1) with zero offsets stretch the card to fill the slot,
            // whatever size it had before.
            selectCard.anchorMin = Vector2.zero;
            selectCard.anchorMax = Vector2.one;
            selectCard.offsetMin = Vector2.zero;
            selectCard.offsetMax = Vector2.zero;
        }
        // Deselecting leaves the card where it is; it only moves when another slot is selected
        // with a card.
        cornerIcon.gameObject.SetActive(state);
        blackMaskIcon.gameObject.SetActive(!state);
    }

    public void OnLockPassive()
    {
        if(isLock == true) { return;}
        isLock = true;
        lockPassive.gameObject.SetActive(true);
    }

    public void UnLockPassive()
    {
        if (isLock == false) { return; }
        isLock = false;
        lockPassive.gameObject.SetActive(false);
    }
}
