/*
 * A star-rating popup. Each MyToggle sends its Index through EventDispatcher when clicked, and
 * RatePopup's DoRate turns that into a star count, stores it and lights the stars. One second
 * later a five-star rating opens the store and any lower rating opens the feedback panel. The
 * rate, feedback and refund panels are shown one at a time, and each Open method also points
 * closeButton at the visible panel's close button. Finishing through the store or through feedback
 * grants a reward and opens the refund panel the first time, and only hides the popup on later
 * times. The star listener is added in Show and removed in Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sydelio.Common;
using DG.Tweening;
using TMPro;
using System;

public class MyToggle : Toggle,
                        IPointerClickHandler {
    public bool IsClicked;
    public int Index;

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnPointerClick(eventData);
        IsClicked = true;
        // DoRate adds one to this value, so Index is the zero-based position of the star.
        EventDispatcher.Dispatch(EventKey.OnRateStars, Index);
    }

}

public class RatePopup : MonoFrame {

    [SerializeField]
    private RectTransform ratePanel;
    [SerializeField]
    private RectTransform feedbPanel;
    [SerializeField]
    private RectTransform refundPanel;
    [SerializeField]
    private ButtonBase btnCloseRate;
    [SerializeField]
    private ButtonBase btnCloseFeedb;
    [SerializeField]
    private ButtonBase btnCloseRefund;
    [SerializeField]
    private MyToggle[] stars;
    [SerializeField]
    private ButtonBase btnSendFb;
    [SerializeField]
    private ButtonBase confirmRefund;
    [SerializeField]
    private TMP_InputField txtFeedb;

    /// <summary>
    /// This flag is set on the first rating and is not cleared anywhere in this class, so only the
    /// first star click per instance leads to the store or to feedback.
    /// </summary>
    private bool isDirectFbOrStore;

    /// <summary>
    /// Email to send
    /// </summary>
    private string email_string = "feedback@studio.example";
    /// <summary>
    /// Subject
    /// </summary>
    private string subject_string = "[Swordman Reforged] User feeback";
    /// <summary>
    /// Body email
    /// </summary>
    private string body_string = String.Empty;

    private void AssignVariable() {
        btnCloseRate.onClick.AddListener(() => {
            ratePanel.gameObject.SetActive(false);
            Hide();
        });

        btnCloseFeedb.onClick.AddListener(() => {
            feedbPanel.gameObject.SetActive(false);
            Hide();
        });

        btnCloseRefund.onClick.AddListener(() => {
            refundPanel.gameObject.SetActive(false);
            Hide();
        });

        confirmRefund.onClick.AddListener(() => {
            refundPanel.gameObject.SetActive(false);
            Hide();
        });

        btnSendFb.onClick.AddListener(SendFeeb);

        EventDispatcher.AddListener(EventKey.OnRateStars, DoRate);
    }

    public override void Hide(bool animated = true) {
        base.Hide(animated);
        EventDispatcher.RemoveListener(EventKey.OnRateStars, DoRate);
    }

    public override void Show(object data = null, bool animated = false) {
        Menu.Instance.HideAll();
        AssignVariable();

        btnCloseRate.gameObject.SetActive(false);
        // The close button stays hidden for the first 2 seconds.
        DOVirtual.DelayedCall(2, () => btnCloseRate.gameObject.SetActive(true));
        OpenRate();
        // The stars show the last stored rating.
        SetRateStars(PrefData.LastStarsRate);
        base.Show(data, animated);
    }

    private void SetRateStars(int amount) {
        for (int i = 0; i < stars.Length; i++) {
            // Stars whose index is below amount are switched on, so an amount of 3 lights indices
            // 0, 1 and 2.
            stars[i].isOn = i < amount;
        }
    }

    private void DoRate(object i) {
        int val = (int)i;
        // For example, a toggle with Index 4 gives 5 stars, which takes the store route.
        int stars = val + 1;
        PrefData.LastStarsRate = stars;
        SetRateStars(stars);
        if (stars == -1 || isDirectFbOrStore) return;

        isDirectFbOrStore = true;
        // The one-second delay lets the lit stars show before the panel changes.
        DOVirtual.DelayedCall(1, () => {
            if (stars == 5) GoToStore();
            else OpenFeeback();
        });

    }

    private void GoToStore() {
        Utilities.ShowAppInStore();

        // Only the first completion passes 10 to PrefData.UpdateGem and marks the popup done. This
        // also applies to SendFeeb.
        if (!PrefData.RatePopupDone) {
            PrefData.UpdateGem(10, SMScene.Rate, true);
            PrefData.RatePopupDone = true;
            OpenRefund();
        } else {
            Hide();
        }
    }

    private void OpenRate() {
        ratePanel.gameObject.SetActive(true);
        feedbPanel.gameObject.SetActive(false);
        refundPanel.gameObject.SetActive(false);
        closeButton = btnCloseRate;
    }

    private void OpenFeeback() {
        ratePanel.gameObject.SetActive(false);
        feedbPanel.gameObject.SetActive(true);
        refundPanel.gameObject.SetActive(false);
        closeButton = btnCloseFeedb;
    }

    private void OpenRefund() {
        ratePanel.gameObject.SetActive(false);
        feedbPanel.gameObject.SetActive(false);
        refundPanel.gameObject.SetActive(true);
        closeButton = btnCloseRefund;
    }

    private void SendFeeb() {
        // The text is read now, before the 0.5 s delay.
        body_string = txtFeedb.text;
        DOVirtual.DelayedCall(0.5f, () => {
            feedbPanel.gameObject.SetActive(false);
            
            sendEMailToSingleRecipient();

            if (!PrefData.RatePopupDone) {
                PrefData.UpdateGem(10, SMScene.Rate, true);
                OpenRefund();
                PrefData.RatePopupDone = true;
            } else {
                Hide();
            }
        });

    }

    /// <summary>
    /// Reset RatePopup :)
    /// </summary>
    [ContextMenu("Reset Rate")]
    private void ResetRate() {
        // Clearing both values lets the popup be tested again from the Inspector context menu.
        PrefData.ShowRatePopupTimes = 0;
        PrefData.RatePopupDone = false;
    }

    /// <summary>
    /// The Method for Sending Email.
    /// This Method takes Single Recipient.
    /// Parameters are passed from the string fields.
    /// </summary>
    private void sendEMailToSingleRecipient() {
        string email = email_string;
        string subject = EscapeURLFunction(subject_string);
        // The subject and body are escaped, but the address is joined as it is.
        string body = EscapeURLFunction(body_string);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// The String Escape Function to use in URLs
    /// </summary>
    /// <param name="url">The URL to Scape</param>
    /// <returns>The Escaped String</returns>
    private string EscapeURLFunction(string url) {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Get time from last show Rate to current
    /// </summary>
    /// <returns>Hour</returns>
    public static float GetTimeFromLastShowToNow() {
        int now = Utilities.GetCurrentUnixTime();
        int lastTime = PrefData.LastShowRate;
        int deltaSecond = now - lastTime;
        // Float division gives fractional hours, so 5400 seconds returns 1.5.
        float deltaHour = deltaSecond / 60f / 60f;
        return deltaHour;
    }
}
