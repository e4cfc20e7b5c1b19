/*
 * Shows one mail row and orders rows by their Time strings. UpdateMail binds a MessageInfo and an
 * icon, and dims the row when the mail is claimed. OnClaimed marks the mail claimed once and, for
 * gift mail, opens the reward popup.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MailBoxItem : MonoBehaviour, IComparable<MailBoxItem>
{
    [SerializeField] TextMeshProUGUI txtTitle;
    [SerializeField] TextMeshProUGUI txtTime;
    [SerializeField] Image icon;
    [SerializeField] Image blackMask;

    public MessageInfo MailInfo { get; private set; }
    /// <summary>
    /// indexBeforeSort is the row's position in the cache list and is used to restore order;
    /// indexAfterSort is set by the panel's sort.
    /// </summary>
    public int indexBeforeSort;
    public int indexAfterSort;

    public void UpdateMail(MessageInfo mailBoxInfo, Sprite icon)
    {
        MailInfo = mailBoxInfo;

        //Title
        txtTitle.text = mailBoxInfo.Title;
        //Time
        txtTime.text = mailBoxInfo.Time;
        //Icon
        this.icon.sprite = icon;
        this.icon.GetComponent<FitSizeTool>().OnFitSize();

        blackMask.gameObject.SetActive(MailInfo.IsClaim);
    }

    public void OnClaimed()
    {
        // Already claimed mail returns here, so a second claim never opens another reward popup.
        if (MailInfo.IsClaim) return;

        MailInfo.IsClaim = true;
        if (!blackMask.gameObject.activeInHierarchy)
        {
            blackMask.gameObject.SetActive(true);
        }

        if (MailInfo.Type == MailType.Gift)
        {
            GetMailReward(MailInfo.Data);
        }
    }

    private void GetMailReward(GiftReward gift)
    {
        if (gift == null) return;
        Popup.Instance.ShowPopup<GiftCodeRewardPopup>(Global.Instance.PrefabCache.GiftCodeRewardPopup, gift);
    }

    private int[] _convertTimeToArray(string time)
    {
        int[] result = new int[3];
        // Digit groups split by '-' fill the array from the back, so "1-22-3" gives [3, 22, 1].
        // Groups past the third are ignored.
        for (int i = 2, j = 0; j < time.Length & i >= 0; j++)
        {
            if (time[j] == '-')
            {
                i--;
            }
            else
            {
                result[i] = result[i] * 10 + (time[j] - '0');
            }
        }

        return result;
    }

    public int CompareTo(MailBoxItem other)
    {
        var timeA = MailInfo.Time;
        var timeB = other.MailInfo.Time;
        // When either Time is null, the two rows compare as equal.
        if (timeA == null || timeB == null) return 0;
        var time1 = _convertTimeToArray(timeA);
        var time2 = _convertTimeToArray(timeB);
        // Index 0, the last group of the string, is compared first. The larger time returns -1, so
        // List.Sort puts the latest mail first.
        for (int i = 0; i < time1.Length; i++)
        {
            if (time1[i] > time2[i])
            {
                return -1;
            }
            if (time1[i] < time2[i])
            {
                return 1;
            }
        }
        return 0;
    }
}
