/*
 * Map button for a zone's special mode, which costs tickets kept in PrefData for each zone. It
 * shows the remaining tickets out of 3 and disables its own button at zero. The count refreshes on
 * enable and whenever ON_TICKET_TIME_UPDATED names this zone. A separate buy button sells one
 * extra ticket for gems after a confirmation popup, up to GameConfig.SpecialPurchaseTimesMax a
 * day. Clicking with tickets left sets special mode for the zone and opens the equipment panel.
 */
using System;
using DG.Tweening;
using Sydelio.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryMapSpecialItem : StoryMapItem
{
    [SerializeField]
    private ButtonBase btnBuyPlayCount;

    [SerializeField]
    private TextMeshProUGUI txtPlayCount;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private ZoneName _zoneName;

    [SerializeField]
    private int minuteCoutdown = 5;

    private void Start()
    {
        AssignButtonEvent();
        EventDispatcher.AddListener<object>(EventID.ON_TICKET_TIME_UPDATED, UpdateTicket);
    }

    /// <summary>
    /// Editor context-menu action that sets this zone's given-ticket count to zero.
    /// </summary>
    [ContextMenu("Clear turn play")]
    public void ClearAllTurnPlay()
    {
        PrefData.SetSpecialGiveTicket(_zoneName, 0);
        PrefData.SetSpecialGiveTicket(_zoneName, 0);
    }


    /// <summary>
    /// The buy button is visible only while this item is enabled.
    /// </summary>
    private void OnEnable()
    {
        UpdateTextTicket();
        btnBuyPlayCount.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        btnBuyPlayCount.gameObject.SetActive(false);
    }

    /// <summary>
    /// The event payload is cast to ZoneName, and updates for other zones are ignored.
    /// </summary>
    void UpdateTicket(object a)
    {
        if ((ZoneName)a == _zoneName) UpdateTextTicket();
    }

    void UpdateTextTicket()
    {
        var total = PrefData.GetTotalSpecialTicket(_zoneName);
        // The "/3" cap is fixed text here, and the main button stays clickable only while at least
        // one ticket is left.
        txtPlayCount.text = total + "/3";
        GetComponent<ButtonBase>().interactable = total > 0;
    }

    private void AssignButtonEvent()
    {
        btnBuyPlayCount.onClick.AddListener(OnBuyTicketSpecialClicked);
    }

    private void OnBuyTicketSpecialClicked()
    {
        int purchaseCount = PrefData.GetSpecialPurchasedTimesToday(_zoneName);
        if (purchaseCount >= GameConfig.SpecialPurchaseTimesMax)
        {
            NotificationText.Instance.Show("You bought exceed ticket today, comeback tomorrow!", NotificationText.NoticeType.Error);
            return;
        }
        // The first purchase of the day costs 10 gems and every later one 20. The daily cap is
        // checked above, before any cost is shown.
        int gemCost = purchaseCount == 0 ? 10 : 20;
        var descr =
            string.Format("Can you buy extra ticket for this mission\nCost {0} {1}", gemCost, "<sprite=\"text_icon\" name=\"gem\"/>");
        // The balance check uses the cost argument, while the deduction uses the captured gemCost.
        // They match because the popup passes gemCost. After paying, the daily purchase count and
        // the purchased tickets each go up by one before the text refreshes.
        Action<int> actionYes = (cost) =>
        {
            if (PrefData.CurrentGem < cost)
            {
                NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH GEMS!", NotificationText.NoticeType.Error);
                return;
            }
            PrefData.UpdateGem(-gemCost, SMScene.Home, true);
            PrefData.SetSpecialPurchasedTimesToday(_zoneName, purchaseCount + 1);
            var current = PrefData.GetSpecialPurchasedTicket(_zoneName);
            PrefData.SetSpecialPurchasedTicket(_zoneName, current + 1);
            UpdateTextTicket();
        };

        // No callback is given for declining, so cancelling changes nothing.
        Popup.Instance.ShowConfirmPopup(() => actionYes.Invoke(gemCost), null, descr);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets up the references in code instead of the inspector. mainButton belongs to the base
    /// item.
    /// </summary>
    public void SetReferenceObject1(Image icon, ButtonBase mainBtn, ButtonBase bBuyPlayCount, TextMeshProUGUI tPlaycount)
    {
        this.icon = icon;
        mainButton = mainBtn;
        btnBuyPlayCount = bBuyPlayCount;
        txtPlayCount = tPlaycount;
    }

    /// <summary>
    /// A missing zone is only logged, and the click goes on with ZoneName.None.
    /// </summary>
    public override void OnClicked()
    {
        if (_zoneName == ZoneName.None)
        {
            Logs.LogError("ZoneName in StoryMapSpecialItem not set value yet");
        }

        if (PrefData.GetTotalSpecialTicket(_zoneName) <= 0)
        {
            // With no tickets left, the message depends on whether fewer than two purchases were
            // made today.
            if (PrefData.GetSpecialPurchasedTimesToday(_zoneName) < 2)
            {
                NotificationText.Instance.Show("Click below button to buy ticket", NotificationText.NoticeType.Error);
            }
            else
            {
                NotificationText.Instance.Show("You bought exceed ticket today, comeback tomorrow!", NotificationText.NoticeType.Error);
            }

            return;
        }

        Global.Instance.SetSpecialMode(_zoneName);
        Menu.Instance.ShowEquipmentPanel(this);
    }
}
