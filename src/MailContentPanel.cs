/*
 * Keeps the player's mail in two lists: listMailCache, the MessageInfo data stored as JSON in
 * PrefData.MailBox, and listMailBoxItem, the UI rows spawned from it. Start loads the cache and,
 * once the tutorial has been played, merges pending mail from PrefData.UnreadMail and builds the
 * rows. Later OnGotNewMessage events merge again. Claim and delete actions change both lists and
 * save the cache each time. Selection is the currentSelected row plus the selectCard frame
 * parented onto it; sorting only reorders rows on screen.
 */
using System;
using System.Collections.Generic;
using Sydelio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sydelio.Common;
using UnityEngine.Networking;

public class MailContentPanel : MonoBehaviour
{
    [SerializeField][Header("Button Prefabs")] private ButtonBase mailBoxItem;

    [SerializeField][Header("Single Button")] private ButtonBase btnClaimAll;
    [SerializeField] private ButtonBase btnSort;
    [SerializeField] private ButtonBase btnDeleteAll;
    [SerializeField] private ButtonBase btnDeleteSelected;
    [SerializeField] private ButtonBase btnClaimGift;

    [SerializeField][Header("Message Icon")] private Sprite notiIconSprite;
    [SerializeField] private Sprite giftLock;
    [SerializeField] private Sprite giftUnlock;


    [SerializeField][Header("Content")] private RectTransform selectCard;
    [SerializeField] private RectTransform mailBoxContainter;
    [SerializeField] private TextMeshProUGUI txtMailBoxTitle;
    [SerializeField] private TextMeshProUGUI txtMailContent;
    [SerializeField] private Image giftIcon;

    //List mail tren server
    private ServerMessageData listMailCache;
    //List mail box tren UI
    public List<MailBoxItem> listMailBoxItem { get; private set; }

    /// <summary>
    /// 1 means rows are shown in cache order and 2 means they are sorted by time; OnSortClicked
    /// flips it.
    /// </summary>
    [Range(1, 2)]
    [SerializeField] private int sortType;

    [SerializeField] ButtonBase currentSelected;

    void Start()
    {
        AssignEventButton();

        // Must run before UpdateServerMail, which compares incoming mail against
        // listMailCache.Data.
        LoadMailBoxCached();

        if (PrefData.PlayedTutorial)
        {
            UpdateServerMail();
            SpawnListMailItem();
        }

        HomeScene.Instance.UpdateMailboxNoti();

        Sydelio.Common.EventDispatcher.AddListener(Sydelio.Common.EventKey.OnGotNewMessage, UpdateServerMail);
    }

    private void OnDestroy()
    {

        Sydelio.Common.EventDispatcher.RemoveListener(Sydelio.Common.EventKey.OnGotNewMessage, UpdateServerMail);
    }

    public void UpdateServerMail()
    {
        var mailData = PrefData.UnreadMail;
        if (string.IsNullOrEmpty(mailData)) return;
        var changed = JsonUtility.FromJson<ServerMessageData>(mailData);
        if (changed == null || changed.Data == null || changed.Data.Count <= 0) return;

        // Walks backwards so that RemoveAt does not shift the entries still to be checked. For
        // example, three incoming mails whose middle ID is already cached leave two to add.
        for (int i = changed.Data.Count - 1; i >= 0; i--)
        {
            var roundAdd = changed.Data[i];
            var roundExist = listMailCache.Data.Find(item =>
            {
                return item.ID.Equals(roundAdd.ID);
            });
            if (roundExist != null)
            {
                changed.Data.RemoveAt(i);
            }
        }
        // Every incoming mail was a duplicate, so the pending string is cleared and the badge
        // refreshed without touching the rows.
        if (changed.Data.Count <= 0)
        {
            PrefData.UnreadMail = string.Empty;
            HomeScene.Instance.UpdateMailboxNoti();
            return;
        }
        // AddListMailBox saves the cache and rebuilds all rows; the pending string is cleared only
        // afterward.
        AddListMailBox(changed.Data);
        PrefData.UnreadMail = string.Empty;
    }

    private void ShowContent(bool hasEmail)
    {
        giftIcon.gameObject.SetActive(hasEmail);
        selectCard.gameObject.SetActive(hasEmail);
        btnClaimGift.SetState(hasEmail);
        btnClaimAll.SetState(hasEmail);
        btnSort.SetState(hasEmail);
        btnDeleteAll.SetState(hasEmail);
        btnDeleteSelected.SetState(hasEmail);
        txtMailBoxTitle.text = hasEmail ? "YOU'VE GOT EMAIL!" : "NO EMAIL TODAY!";
        txtMailContent.text = string.Empty;
    }

    public void SpawnListMailItem()
    {
        if (listMailCache == null || listMailCache.Data == null || listMailCache.Data.Count == 0)
        {
            ShowContent(false);
            return;
        }
        ShowContent(true);
        // Detached before the container is cleared so that the frame is not removed along with the
        // old rows.
        selectCard.transform.SetParent(null);
        if (listMailBoxItem != null)
        {
            listMailBoxItem.Clear();
            mailBoxContainter.ClearChilds();
        }
        else
        {
            listMailBoxItem = new List<MailBoxItem>();
        }

        for (int i = 0; i < listMailCache.Data.Count; i++)
        {
            var mailBoxInfo = listMailCache.Data[i];
            var obj = mailBoxItem.Spawn<ButtonBase>(mailBoxContainter);
            obj.transform.localScale = Vector3.one;
            obj.transform.name = (i + 1).ToString();
            var boxItem = obj.GetComponent<MailBoxItem>();
            // Records the row's position in the cache list, which the sort restore and deletion
            // rely on.
            boxItem.indexBeforeSort = i;
            boxItem.UpdateMail(mailBoxInfo, mailBoxInfo.Type == MailType.Gift ? giftLock : notiIconSprite);
            // The lambda captures this iteration's boxItem, so each row selects its own mail.
            obj.onClick.AddListener(() => OnSelectCard(boxItem));
            listMailBoxItem.Add(boxItem);
        }

        // The first row is selected by invoking its click event, so it goes through OnSelectCard
        // just like a user click.
        currentSelected = listMailBoxItem[0].GetComponent<ButtonBase>();
        currentSelected.onClick.Invoke();

    }

    private void OnSelectCard(MailBoxItem newMailBoxItem)
    {
        currentSelected = newMailBoxItem.GetComponent<ButtonBase>();
        if (!selectCard.gameObject.activeInHierarchy)
        {
            selectCard.gameObject.SetActive(true);
        }
        selectCard.transform.SetParent(currentSelected.transform);
        selectCard.transform.localPosition = Vector2.zero;
        selectCard.transform.localScale = Vector3.one;
        // The anchors stretch the frame to the row's rect and the offsets push each edge 20 units
        // outward; as first sibling, the frame draws behind the row.
        selectCard.anchorMin = Vector2.zero;
        selectCard.anchorMax = Vector2.one;
        selectCard.offsetMax = new Vector2(20f, 20f);
        selectCard.offsetMin = new Vector2(-20f, -20f);
        selectCard.transform.SetAsFirstSibling();

        // Claim is enabled only for unclaimed mail; the title reads Claim for gifts and Read for
        // other mail.
        btnClaimGift.SetState(!newMailBoxItem.MailInfo.IsClaim);
        btnClaimGift.SetTitle(newMailBoxItem.MailInfo.Type == MailType.Gift ? "Claim" : "Read", ButtonBase.TitleType.TMP);

        ShowDetailMailContent(newMailBoxItem.MailInfo);
    }

    private void ShowDetailMailContent(MessageInfo mail)
    {
        if (mail == null) return;

        txtMailContent.text = mail.Description;
        if (mail.Type == MailType.Gift)
        {
            giftIcon.gameObject.SetActive(true);
            // Gift mail shows giftUnlock once claimed and giftLock before that.
            giftIcon.sprite = mail.IsClaim ? giftUnlock : giftLock;
            giftIcon.SetNativeSize();
        }
        else
        {
            giftIcon.gameObject.SetActive(false);
        }

        btnClaimGift.SetState(!mail.IsClaim);
    }

    private void AssignVariable()
    {
    }

    private void AssignEventButton()
    {
        btnClaimAll.onClick.AddListener(OnClaimAllClicked);
        btnSort.onClick.AddListener(OnSortClicked);
        btnDeleteAll.onClick.AddListener(OnDeleteAllMailClick);
        btnDeleteSelected.onClick.AddListener(OnDeleteSelectedMailClick);
        btnClaimGift.onClick.AddListener(OnClaimGiftClicked);
    }

    private void OnClaimGiftClicked()
    {
        if (currentSelected == null) return;
        var mailBoxItem = currentSelected.GetComponent<MailBoxItem>();
        mailBoxItem.OnClaimed();
        // The row is marked first, which opens the reward popup for unclaimed gift mail carrying
        // data. Then the cached entry is claimed and the cache saved.
        listMailCache.Claim(mailBoxItem.MailInfo);
        btnClaimGift.SetState(false);
        if (giftIcon.gameObject.activeSelf)
        {
            giftIcon.sprite = giftUnlock;
            giftIcon.SetNativeSize();
        }
        NotificationText.Instance.Show("Successfully", NotificationText.NoticeType.Info);
        SaveMailBoxCached();
    }

    private void OnClaimAllClicked()
    {
        for (int i = 0; i < listMailBoxItem.Count; i++)
        {
            // OnClaimed skips rows already claimed, so claiming all opens popups only for gifts
            // not claimed before.
            listMailBoxItem[i].OnClaimed();
            // The cache entry of this item's own mail, whatever order the list is shown in.
            listMailCache.Claim(listMailBoxItem[i].MailInfo);
        }
        btnClaimGift.SetState(false);
        if (giftIcon.gameObject.activeSelf)
        {
            giftIcon.sprite = giftUnlock;
            giftIcon.SetNativeSize();
        }
        NotificationText.Instance.Show("Successfully", NotificationText.NoticeType.Info);
        SaveMailBoxCached();
    }

    private void OnSortClicked()
    {
        // Sorting uses MailBoxItem.CompareTo and mirrors the new list order in sibling order.
        // Switching back restores only the sibling order from indexBeforeSort, while the list
        // keeps its sorted order.
        if (sortType == 1)
        {
            sortType = 2;
            listMailBoxItem.Sort();
            for (int i = 0; i < listMailBoxItem.Count; i++)
            {
                var mailBoxItem = listMailBoxItem[i];
                mailBoxItem.indexAfterSort = i;
                mailBoxItem.transform.SetSiblingIndex(i);
            }
        }
        else
        {
            sortType = 1;
            for (int i = 0; i < listMailBoxItem.Count; i++)
            {
                var mailBoxItem = listMailBoxItem[i];
                mailBoxItem.transform.SetSiblingIndex(mailBoxItem.indexBeforeSort);
            }
        }
    }

    private void LoadMailBoxCached()
    {
        // Saved JSON always takes precedence. An empty cache is created and saved only when
        // nothing is stored and no cache is in memory.
        if (!string.IsNullOrEmpty(PrefData.MailBox))
        {
            listMailCache = JsonUtility.FromJson<ServerMessageData>(PrefData.MailBox);
        }
        else if (listMailCache == null)
        {
            listMailCache = new ServerMessageData();
            listMailCache.Data = new List<MessageInfo>();
            SaveMailBoxCached();
        }
    }

    private void SaveMailBoxCached()
    {
        PrefData.MailBox = JsonUtility.ToJson(listMailCache);
    }

    private void AddElementMailBox(MessageInfo mailInfo)
    {
        // A missing or empty cache goes through LoadMailBoxCached first, which picks up any saved
        // JSON.
        if (listMailCache == null || listMailCache.Data == null || listMailCache.Data.Count == 0)
        {
            LoadMailBoxCached();
        }
        listMailCache.Data.Add(mailInfo);
        SaveMailBoxCached();
    }

    public void AddListMailBox(List<MessageInfo> mailInfo)
    {
        if (listMailCache == null || listMailCache.Data == null || listMailCache.Data.Count == 0)
        {
            LoadMailBoxCached();
        }
        listMailCache.Data.AddRange(mailInfo);
        SaveMailBoxCached();
        // Rows are rebuilt after each batch so the new mail appears and indexBeforeSort matches
        // the cache again.
        SpawnListMailItem();
    }

    private void RemoveElementMailBox(MessageInfo mailInfo)
    {
        if (listMailCache == null || listMailCache.Data == null || listMailCache.Data.Count == 0)
        {
            LoadMailBoxCached();
        }
        // List.Remove drops the first entry equal to mailInfo, if there is one.
        listMailCache.Data.Remove(mailInfo);
        SaveMailBoxCached();
    }

    private void RemoveListMailBox(List<MessageInfo> mailInfo)
    {
        if (listMailCache == null || listMailCache.Data.Count == 0)
        {
            LoadMailBoxCached();
        }
        for (int i = 0; i < mailInfo.Count; i++)
        {
            listMailCache.Data.Remove(mailInfo[i]);
        }

        // Empties the caller's list after the removal.
        mailInfo.Clear();
        SaveMailBoxCached();
    }

    private void OnDeleteSelectedMailClick()
    {
        // The delete runs only from the popup's confirm callback.
        Popup.Instance.ShowConfirmPopup(DeleteSelectedMail, null, "Are you sure?", "Delete This", true, "Yes", "No");
    }

    private void OnDeleteAllMailClick()
    {
        Popup.Instance.ShowConfirmPopup(DeleteAllMail, null, "Are you sure?", "Delete All", true, "Yes", "No");

    }

    private void DeleteAllMail()
    {
        mailBoxContainter.ClearChilds();
        listMailBoxItem.Clear();
        listMailCache.Data.Clear();
        currentSelected = null;
        // The frame is detached so that it does not stay under a cleared row.
        selectCard.transform.parent = null;
        ShowContent(false);
        SaveMailBoxCached();
    }

    private void DeleteSelectedMail()
    {
        if (currentSelected == null) return;
        // Detached before the row is destroyed so that the frame survives it.
        selectCard.transform.parent = null;
        var mailBoxItem = currentSelected.GetComponent<MailBoxItem>();
        // The removed row's indices are read before removal, because they drive the shift below.
        var indexInList = mailBoxItem.indexBeforeSort;
        var indexInDataList = mailBoxItem.indexAfterSort;
        var index = listMailBoxItem.IndexOf(mailBoxItem);
        RemoveElementMailBox(mailBoxItem.MailInfo);
        listMailBoxItem.RemoveAt(index);

        Destroy(currentSelected.gameObject);
        currentSelected = null;

        // Indices above the removed ones drop by one so they stay contiguous. For example,
        // removing indexBeforeSort 2 out of five rows turns 3 and 4 into 2 and 3.
        for (int i = 0; i < listMailBoxItem.Count; i++)
        {
            var boxItem = listMailBoxItem[i];
            if (boxItem.indexBeforeSort > indexInList)
            {
                boxItem.indexBeforeSort--;
            }
            if (boxItem.indexAfterSort > indexInDataList)
            {
                boxItem.indexAfterSort--;
            }
        }

        foreach (var item in listMailBoxItem)
        {
            // The new selection is the item now first in the original order; currentSelected stays
            // null when no item remains.
            if (item.indexBeforeSort == 0)
            {
                currentSelected = item.GetComponent<ButtonBase>();
            }
        }
        if (currentSelected == null)
        {
            ShowContent(false);
            return;
        }
        // Selecting through the click event refreshes the frame, the buttons and the detail text
        // for the new row.
        currentSelected.onClick.Invoke();
    }
}
