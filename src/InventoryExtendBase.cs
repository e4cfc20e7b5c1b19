/*
 * Drives a tab strip where each button shows one content panel. An index one past the last tab is
 * a collapsed state that hides the tabs. Awake calls the overridable AssignVariable, then hooks
 * each tab to OnTheBtnTabSelected. The last chosen index is kept so OnOpenCurrentContent can
 * reopen it.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryExtendBase : MonoBehaviour
{
    public bool useTestMode;
    [Header("List Tab Content")]
    public ButtonBase[] BtnTabs;
    public RectTransform BgPanel;
    [HideInInspector]
    public RectTransform[] contents = null;
    [SerializeField, Header("Color")]
    public Color textTabDisableColor;

    private bool isTabsEnable = false;
    private int currentIndexContent = 0;



    private void EnableTabs(bool state)
    {
        isTabsEnable = state;
        for (var i = 0; i < BtnTabs.Length; i++)
        {
            BtnTabs[i].gameObject.SetActive(state);
        }
    }

    public void IgnoreAllButton(bool state)
    {
        for (var i = 0; i < BtnTabs.Length; i++)
        {
            // Every tab but the last is toggled; the last stays interactable whatever state is.
            if (i != BtnTabs.Length - 1)
            {
                BtnTabs[i].interactable = !state;
            }
        }
    }

    public void OnTheBtnTabSelected(int index)
    {
        BgPanel.transform.SetAsLastSibling();
        // An index equal to BtnTabs.Length hides all tabs and makes the panel 60 units taller than
        // the distance to its anchor.
        if (index != BtnTabs.Length)
        {
            if (!isTabsEnable)
            {
                EnableTabs(true);
            }
            BgPanel.sizeDelta = new Vector2(BgPanel.sizeDelta.x, Mathf.Abs(BgPanel.anchoredPosition.y));
            currentIndexContent = index;
            BtnTabs[index].transform.SetAsLastSibling();
            BtnTabs[index].GetComponent<Image>().color = Color.white;
            BtnTabs[index].GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
        }
        else
        {
            if (isTabsEnable)
            {
                EnableTabs(false);
            }
            BgPanel.sizeDelta = new Vector2(BgPanel.sizeDelta.x, Mathf.Abs(BgPanel.anchoredPosition.y) + 60);
        }
        for (var i = 0; i < BtnTabs.Length; i++)
        {
            // Graying is skipped in the collapsed case, so tab colors stay as they were.
            if (i != index && index != BtnTabs.Length)
            {
                BtnTabs[i].GetComponent<Image>().color = Color.gray;
                BtnTabs[i].GetComponentInChildren<TextMeshProUGUI>().color = textTabDisableColor;
            }
        }

        for (var i = 0; i < contents.Length; i++)
        {
            contents[i].gameObject.SetActive(i == index);
        }
    }

    public void OnOpenCurrentContent()
    {
        OnTheBtnTabSelected(currentIndexContent);
    }


    public virtual void AssignEventToButton()
    {
        for (var i = 0; i < BtnTabs.Length; i++)
        {
            // Copied per iteration so each listener keeps its own index.
            var index = i;
            BtnTabs[i].onClick.AddListener(
                delegate
                {
                    OnTheBtnTabSelected(index);
                });
        }
    }

    public virtual void AssignVariable()
    {
    }

    public virtual void Awake()
    {
        AssignVariable();
        AssignEventToButton();
    }

}
