/*
 * Base for a skin-picker panel. On Awake it lets subclasses set up fields and button events, then
 * clones five buttons from the btnSkinItem template into skinItemContainer. Each clone calls
 * SelectCard with itself on click, and subclasses extend SelectCard.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class InventorySkinsContent : MonoBehaviour
{
    [Header("Single Button")]
    [SerializeField] protected ButtonBase btnUnlockCoin;
    [SerializeField] protected ButtonBase btnUnlockGem;
    [SerializeField] protected ButtonBase btnSkinItem;
    [Header("Other")]
    [SerializeField] protected RectTransform imgSelectedCard;

    [SerializeField] RectTransform skinItemContainer;
    protected List<ButtonBase> listBtnSkinItem;
    private int currentCardSelect = -1;


    protected void SpawnBtnSkinItem(int count)
    {
        // Created lazily and only appended to, so later calls from subclasses add to the buttons
        // already spawned.
        if(listBtnSkinItem == null)
        {
            listBtnSkinItem = new List<ButtonBase>();
        }
        for (int i = 0; i < count; i++)
        {
            ButtonBase newBtnSkin = Instantiate(btnSkinItem, skinItemContainer);
            newBtnSkin.onClick.AddListener(() =>
            {
                // The lambda captures this iteration's newBtnSkin, so each button selects itself.
                SelectCard(newBtnSkin);
            });
            listBtnSkinItem.Add(newBtnSkin);

        }
    }

    protected virtual void SelectCard(ButtonBase btnSkin)
    {
        // IndexOf gives -1 for a button not in the list.
        currentCardSelect = listBtnSkinItem.IndexOf(btnSkin);
    }

    public virtual void AssignVariable()
    {

    }
    public virtual void AssignEventToButton()
    {
    }

    public virtual void Awake()
    {
        // Subclass fields are set before events are wired, and both happen before any button is
        // spawned.
        AssignVariable();
        AssignEventToButton();
        SpawnBtnSkinItem(5);
    }
}
