using TMPro;
using UnityEngine;

/// <summary>
/// A short message shown over the screen for a moment; errors in red, information in white. The
/// last message stays in the text it holds.
/// </summary>
public class NotificationText : MonoBehaviour
{
    public enum NoticeType
    {
        Error,
        Info
    }

    [SerializeField]
    private GameObject content;
    [SerializeField]
    private TMP_Text txtMessage;
    [SerializeField]
    private float showDuration = 2f;

    public static NotificationText Instance { get; private set; }

    public TMP_Text Text { get { return txtMessage; } }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        if (content) content.SetActive(false);
    }

    public void Show(string message)
    {
        Show(message, NoticeType.Info);
    }

    public void Show(string message, NoticeType type)
    {
        if (txtMessage)
        {
            txtMessage.text = message;
            txtMessage.color = type == NoticeType.Error ? Color.red : Color.white;
        }
        if (content) content.SetActive(true);
        // A new message restarts the time it stays up.
        CancelInvoke(nameof(Hide));
        Invoke(nameof(Hide), showDuration);
    }

    private void Hide()
    {
        if (content) content.SetActive(false);
    }
}
