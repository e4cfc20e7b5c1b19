/*
 * Base for a stats panel that shows an item's built-in passive and two support-passive slots that
 * open by level. Awake wires the reset button to the reset confirmation panel, runs the subclass
 * AssignVariable hook, then calls SpawnBtnSupportPassive with 2. It also makes the description
 * button toggle its Board child. IgnoreAllButton, OnYesResetClicked, AssignVariable, OnUpgrade and
 * SpawnBtnSupportPassive are virtual hooks for subclasses. ShowPassiveSlot reads the first two
 * entries of listBtnPassive and needs each of them to carry an InventoryPassiveItem.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using TMPro;

public class InventoryStatsContent<T> : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField]
    [Header("Inner Single Button")]
    protected ButtonBase btnReset;
    [SerializeField] protected ButtonBase btnUpgrade;
    [SerializeField] protected ButtonBase btnDesc;

    [Header("Button Inventory Info")]
    [SerializeField] protected ButtonBase btnInventoryInfo;
    [SerializeField] protected Image bgBtnInventoryInfo;
    [SerializeField] protected Image bg1BtnInventoryInfo;
    [SerializeField] protected TextMeshProUGUI txtLine;
    [SerializeField] protected TextMeshProUGUI txtNamePassive;
    [SerializeField] protected TextMeshProUGUI txtExtendPassiveInfo;

    [Header("List Support Passive")]
    [SerializeField] protected RectTransform btnPassiveContainer;
    [SerializeField] protected GameObject btnSupportPassive;

    [Header("Extend Panel")]
    protected GameObject extendPassiveGameObject;
    [SerializeField] private ResetStatsPanel resetStatsPanel;

    [Header("Use Cache")]
    protected GameObject currentButtonSelecting;
    protected List<GameObject> listBtnPassive;
    /// <summary>
    /// Handed to the reset panel as text when the reset button is clicked, so a subclass has to set
    /// it before that click.
    /// </summary>
    protected int costResetPassive;

    const string unlockAt5 = "Unlock at level 5";
    const string unlockAt8 = "Unlock at level 8";
    const string unlocked = "Unlocked";

    protected virtual void IgnoreAllButton(bool state)
    {
    }

    protected void OnInventoryInfoClicked(GameObject buttonbase, string extend, bool state)
    {
        // While the extended passive panel is open, clicks leave the current selection as it is.
        if (extendPassiveGameObject.activeInHierarchy)
        {
            return;
        }
        currentButtonSelecting = buttonbase;
    }

    protected void SetImgPassiveInfor(bool isChar, string imgName, int currentLevel)
    {
        // The button's child 0 holds the passive icon. Child 1 is shown only while currentLevel is
        // below 1, so at levels 0 and -1.
        var imgHolder = btnInventoryInfo.transform.GetChild(0);
        var imgTemp = imgHolder.GetComponent<Image>();
        imgTemp.sprite = isChar ? Global.Instance.SpriteCache.GetPassiveCharacterUISprite(imgName) : Global.Instance.SpriteCache.GetPassiveSwordUISprite(imgName);
        // Run after the sprite swap so the holder fits the new sprite.
        imgHolder.GetComponent<FitSizeTool>().OnFitSize();
        btnInventoryInfo.transform.GetChild(1).gameObject.SetActive(currentLevel < 1);
    }

    protected void OnShowExtendBuildInPassive(bool isShow, string name, string extendContent)
    {
        bg1BtnInventoryInfo.gameObject.SetActive(isShow);
        txtLine.gameObject.SetActive(isShow);

        // The texts are written even when isShow is false, so the hidden labels still hold the
        // latest content.
        txtNamePassive.text = name;
        txtNamePassive.gameObject.SetActive(isShow);

        txtExtendPassiveInfo.text = extendContent;
        txtExtendPassiveInfo.gameObject.SetActive(isShow);
    }

    private void OnResetPassiveClicked()
    {
        // OnYesResetClicked is passed as the confirm callback, so a subclass override decides what
        // the reset does.
        resetStatsPanel.UpdateAndShowResetPanel(OnYesResetClicked, costResetPassive.ToString());
    }

    protected virtual void OnYesResetClicked()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    void AssignEventButton()
    {
        btnReset.onClick.AddListener(OnResetPassiveClicked);
    }

    protected virtual void AssignVariable()
    {
    }

    protected virtual void OnUpgrade()
    {
    }

    public virtual void Awake()
    {
        // btnReset is wired before AssignVariable runs, so it has to come from the serialized
        // field and not from the subclass hook.
        AssignEventButton();
        AssignVariable();
        SpawnBtnSupportPassive(2);
        btnDesc.onClick.AddListener(() =>
        {
            // The board's visible state is flipped on each click, and DoScroll runs on both
            // opening and closing.
            var board = btnDesc.transform.Find("Board").gameObject;
            board.SetActive(!board.activeInHierarchy);
            board.GetComponent<ScrollImageComponent>().DoScroll(0.15f);
        });
    }
    bool AllowShowPassiveExtend(GameObject pointer)
    {
        return false;
    }

    protected virtual void SpawnBtnSupportPassive(int count)
    {
        // The base version makes an empty list and ignores count. A subclass must add at least two
        // buttons before ShowPassiveSlot runs.
        listBtnPassive = new List<GameObject>();
    }

    protected virtual void ShowPassiveSlot(int currentLevel)
    {
        var supPassive1 = listBtnPassive[0].GetComponent<InventoryPassiveItem>();
        var supPassive2 = listBtnPassive[1].GetComponent<InventoryPassiveItem>();

        // A chain stays visible unless the level is below the slot's threshold and that item
        // allows hiding. At level 3 both chains can hide; at level 5 only slot two can; from level
        // 7 neither hides.
        supPassive1.btnChain.gameObject.SetActive(!(currentLevel < 4 && supPassive1.allowHideChain));
        supPassive2.btnChain.gameObject.SetActive(!(currentLevel < 7 && supPassive2.allowHideChain));

        // Level 4 is the first value that opens slot one, whose locked text names level 5. Level 7
        // opens slot two, whose text names level 8.
        supPassive1.SetContent(currentLevel < 4, currentLevel < 4 ? unlockAt5 : unlocked);
        supPassive2.SetContent(currentLevel < 7, currentLevel < 7 ? unlockAt8 : unlocked);
    }
}
