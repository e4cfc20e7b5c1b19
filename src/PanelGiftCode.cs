/*
 * Redeems a gift code typed by the player. A click on OK posts the code as a form, with the user
 * id added when the player is signed in, then reads the JSON reply and acts on its status field.
 * The loading icon is shown before the coroutine starts and hidden once the request finishes,
 * whatever the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PanelGiftCode : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_InputField inputCode = null;
    [SerializeField] private ButtonBase btnOK = null;

    private void Start()
    {
        btnOK.onClick.AddListener(OnButtonClicked);
    }

    private void OnButtonClicked()
    {
        // Empty input returns before the loading icon is shown, so no request is sent and nothing
        // needs hiding.
        if (string.IsNullOrEmpty(inputCode.text))
            return;
        
        LoadingIcon.Instance.Show();
        StartCoroutine(CheckGiftcode(inputCode.text));
    }

    IEnumerator CheckGiftcode(string giftcode)
    {
        WWWForm form = new WWWForm();
        // The device field is sent only for an authenticated player; otherwise the form carries
        // just the code.
        if (GameCenter.Instance != null && GameCenter.Instance.IsAuthencated())
            form.AddField("device", GameCenter.Instance.GetUserId());
        form.AddField("code", giftcode);
        using (UnityWebRequest www = UnityWebRequest.Post(StaticParam.GiftCodeAPI, form))
        {

            yield return www.SendWebRequest();

            if (!www.isHttpError && !www.isNetworkError)
            {
                Utilities.Log("Data: " + www.downloadHandler.text);
                GiftCodeRewardData giftCodeRewardData = null;
                // FromJson throws ArgumentException on a malformed body. Catching it sends that
                // case to the invalid-code message and keeps the coroutine running to the Hide
                // call.
                try
                {
                    giftCodeRewardData = JsonUtility.FromJson<GiftCodeRewardData>(www.downloadHandler.text);
                }
                catch (System.ArgumentException)
                {
                    giftCodeRewardData = null;
                }
                if (giftCodeRewardData != null)
                {
                    // Status -1 means the code was already used, 1 shows the rewards, 2 turns on
                    // debug, and any other value is treated as invalid.
                    if(giftCodeRewardData.Status == -1)
                        NotificationText.Instance.Show("This code already used!", NotificationText.NoticeType.Error);
                    else if (giftCodeRewardData.Status == 1)
                    {
                        inputCode.text = string.Empty;
                        // A success status with no Data still reports an invalid code.
                        if (giftCodeRewardData.Data != null)
                            Popup.Instance.ShowPopup<GiftCodeRewardPopup>(Global.Instance.PrefabCache.GiftCodeRewardPopup, giftCodeRewardData.Data, null, true);
                            else
                            NotificationText.Instance.Show("Invalid GiftCode", NotificationText.NoticeType.Error);
                        }
                    else if (giftCodeRewardData.Status == 2)
                    {
                        inputCode.text = string.Empty;
                        NotificationText.Instance.Show("You're now Developer", NotificationText.NoticeType.Info);
                        Menu.Instance.SettingPanel.EnableDebug(true);
                    }
                    else InvalidGiftCode();

                }
                else InvalidGiftCode();

            }
            else
            {
                InvalidGiftCode();
            }
        }

        LoadingIcon.Instance.Hide();
    }

    void InvalidGiftCode()
    {
        NotificationText.Instance.Show("Invalid GiftCode", NotificationText.NoticeType.Error);
    }
}
