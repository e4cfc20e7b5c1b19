/*
 * Wires the send button in Awake; its click handler returns early when the feedback text equals an
 * empty string.
 */
using TMPro;
using UnityEngine;

public class FeedbackContenPanel : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI txtFeedbackContent;

    [SerializeField] ButtonBase btnSend;

    private void AssignEventButton()
    {
        btnSend.onClick.AddListener(OnSendFeebackClicked);
    }

    private void OnSendFeebackClicked()
    {
        if (txtFeedbackContent.text == string.Empty)
        {
            return;
        }
    }

    private void Awake()
    {
        AssignEventButton();
    }
}
