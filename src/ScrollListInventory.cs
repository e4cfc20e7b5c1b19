using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Horizontal carousel of inventory buttons laid out in myRect: the list moves sideways, buttons
/// that leave one side come back on the other, and subclasses pick the one at the centre.
/// </summary>
public class ScrollListInventory<T> : MonoBehaviour
{
    [SerializeField] protected GameObject btnInventory;
    [SerializeField] protected RectTransform myRect;
    [SerializeField] protected float spacing;
    [SerializeField] protected GameObject selectCard;

    protected List<RectTransform> listBtnInventory = new List<RectTransform>();

    protected virtual void Start()
    {
        LoadItemData();
        OnFocusInventoryCenter(0, 0);
    }

    public virtual void LoadItemData()
    {
    }

    /// <summary>
    /// Next/previous: moves the list one button to the left (-1) or right (+1).
    /// </summary>
    public void OnChangeInventoryClicked(int direction, float duration)
    {
        if (listBtnInventory.Count == 0) return;
        OnMoveListInventory(direction * (listBtnInventory[0].sizeDelta.x + spacing), duration);
        OnRecycleInventory(direction, duration + 0.01f);
        OnFocusInventoryCenter(direction, duration + 0.01f);
    }

    protected void OnMoveListInventory(float move, float duration)
    {
        foreach (var btn in listBtnInventory)
        {
            btn.DOAnchorPosX(btn.anchoredPosition.x + move, duration);
        }
    }

    protected void OnRecycleInventory(int direction, float timeDelay)
    {
        StartCoroutine(RecycleDelay(timeDelay));
    }

    protected void OnFocusInventoryCenter(int direction, float timeDelay)
    {
        StartCoroutine(OnFocusInvntoryCenterDelay(0.1f, timeDelay));
    }

    /// <summary>
    /// Waits timeDelay; subclasses then find the centre button and move it there in time.
    /// </summary>
    protected virtual IEnumerator OnFocusInvntoryCenterDelay(float time, float timeDelay = 0)
    {
        if (timeDelay > 0)
        {
            yield return new WaitForSeconds(timeDelay);
        }
    }

    /// <summary>
    /// Keeps the buttons within one list length around the centre of myRect.
    /// </summary>
    private IEnumerator RecycleDelay(float timeDelay)
    {
        if (timeDelay > 0)
        {
            yield return new WaitForSeconds(timeDelay);
        }
        if (listBtnInventory.Count == 0) yield break;
        float total = listBtnInventory.Count * (listBtnInventory[0].sizeDelta.x + spacing);
        float centre = myRect.sizeDelta.x / 2;
        foreach (var btn in listBtnInventory)
        {
            var pos = btn.anchoredPosition;
            while (pos.x > centre + total / 2) pos.x -= total;
            while (pos.x < centre - total / 2) pos.x += total;
            btn.anchoredPosition = pos;
        }
    }
}
