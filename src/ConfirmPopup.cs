/*
 * A confirmation dialog with a yes and a no button, set up through one of two Init overloads
 * before it is shown. Start wires each button to a handler that runs the stored action and then
 * hides the popup if that button's hide flag is set. Show reads its data as a bool that decides
 * whether tapping the background hides the popup. Back hides the popup when that is allowed, and
 * otherwise acts like a press of the no button.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using Sydelio.Common;

public class ConfirmPopup : MonoFrame {

    /// <summary>
    /// Either action may be null, and then a click only applies its hide flag.
    /// </summary>
    protected Action yesAction, noAction;
    [SerializeField]
    private ButtonBase yesBtn;
    [SerializeField]
    private ButtonBase noBtn;
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI contentText;

    private bool hideOnClickYes = true;
    private bool hideOnClickNo = true;

    protected override void Start() {
        base.Start();
        yesBtn.onClick.AddListener(OnButtonYesClicked);
        noBtn.onClick.AddListener(OnButtonNoClicked);
    }

    public void ReShow()
    {

    }

    public override void Show(object data = null, bool animated = false)
    {
        base.Show(data, animated);
        // A non-null data must be a boxed bool, because unboxing any other type throws
        // InvalidCastException. For example, Show(false) makes Back run the no handler instead of
        // hiding.
        bool hideOnClick = data != null ? (bool)data : true;
        tapGroundToHide = hideOnClick;
    }

    public void Init(Action yesAction, Action noAction, string content, string title = "", string leftBtnTitle = "Yes", string rightBtnTitle = "No", bool hideOnYes = true, bool hideOnNo = true) {
        // This moves the buttons back to x = -210 and x = 210 and keeps their y, which undoes the
        // centring left by the single-button Init when the popup is reused.
        yesBtn.rectTransform().anchoredPosition = new Vector2(-210, yesBtn.rectTransform().anchoredPosition.y);
        noBtn.rectTransform().anchoredPosition = new Vector2(210, noBtn.rectTransform().anchoredPosition.y);
        yesBtn.SetTitle(leftBtnTitle, ButtonBase.TitleType.TMP);
        noBtn.SetTitle(rightBtnTitle, ButtonBase.TitleType.TMP);
        yesBtn.gameObject.SetActive(true);
        noBtn.gameObject.SetActive(true);

        contentText.text = content;
        titleText.text = title;
        hideOnClickYes = hideOnYes;
        hideOnClickNo = hideOnNo;

        this.yesAction = yesAction;
        this.noAction = noAction;
    }

    /// <summary>
    /// With useOnlyOKButton true only yesAction is set; noAction keeps whatever an earlier Init stored.
    /// With useOnlyOKButton false the visible OK button is noBtn, so noAction and hideOnClickNo take the given action and flag.
    /// </summary>
    public void Init(Action yesAction, string content, bool useOnlyOKButton = true, string title = "", bool hideWhenClick = true) {
        if (useOnlyOKButton) {
            noBtn.gameObject.SetActive(false);
            // The lone button is centred at x = 0.
            yesBtn.rectTransform().anchoredPosition = new Vector2(0, yesBtn.rectTransform().anchoredPosition.y);
            yesBtn.SetTitle("OK", ButtonBase.TitleType.TMP);
            yesBtn.gameObject.SetActive(true);
        } else {
            yesBtn.gameObject.SetActive(false);
            noBtn.rectTransform().anchoredPosition = new Vector2(0, noBtn.rectTransform().anchoredPosition.y);
            noBtn.SetTitle("OK", ButtonBase.TitleType.TMP);
            noBtn.gameObject.SetActive(true);
            this.noAction = yesAction;
            hideOnClickNo = hideWhenClick;
        }
        // hideOnClickYes is set in both branches, even when yesBtn is the hidden button.
        hideOnClickYes = hideWhenClick;
        titleText.text = title;
        contentText.text = content;
        this.yesAction = yesAction;           
    }

    private void OnButtonYesClicked() {
        // The callback runs first, and Hide follows only when hideOnClickYes is true, so a false
        // flag keeps the popup open after the action.
        if (yesAction != null)
            yesAction();
        if(hideOnClickYes)
            Hide();
    }

    private void OnButtonNoClicked() {
        if (noAction != null)
            noAction();
        if(hideOnClickNo)
            Hide();
    }

    public override void Back(bool animate = true) {
        // When tapping the background may hide the popup, Back closes it without running any
        // action. Otherwise it goes through the no handler, so noAction runs and hideOnClickNo
        // decides whether the popup closes.
        if (tapGroundToHide)
            Hide();
        else
            OnButtonNoClicked();
    }
}
