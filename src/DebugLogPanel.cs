/*
 * Shows timestamped debug messages in a scrolling on-screen list that persists across scene loads.
 * Instance returns the existing panel or spawns one from the prefab cache. Awake keeps the first
 * panel and destroys any later copy. ShowLog adds a line and enables the canvas, while Hide only
 * disables the canvas, so earlier lines remain.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugLogPanel : MonoBehaviour
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private GameObject _txtNotice;
    [SerializeField] private float _timeToHide;
    [SerializeField] private RectTransform _content;
    [SerializeField] private Scrollbar _scrollBar;
    [SerializeField] private Button _buttonClose;

    private bool _show;
    private float _currentTime;
    private static DebugLogPanel instance;

    public static DebugLogPanel Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }
            else
            {
                var ui = Global.Instance.PrefabCache.DebugLogPanel.Spawn();
                instance = ui.GetComponent<DebugLogPanel>();
                return instance;
            }
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        _buttonClose.onClick.AddListener(Hide);
        Hide();
    }

    public void ShowLog(string content)
    {
        var txtNoticeGo = _txtNotice.Spawn(_content);
        txtNoticeGo.GetComponent<TMP_Text>().text = Utilities.GetCurrentDateTime("HH:mm:ss") + " " + content;
        txtNoticeGo.transform.localScale = Vector3.one;
        // Moving the new line to first sibling puts the newest message at the top of the list.
        txtNoticeGo.GetComponent<RectTransform>().SetAsFirstSibling();
        txtNoticeGo.SetActive(true);

        // Resets the scrollbar handle size after the content grows.
        _scrollBar.size = 1;

        _canvas.enabled = true;
        _show = true;
    }

    private void Hide()
    {
        // Only the canvas is disabled; the GameObject and its spawned lines stay alive.
        _canvas.enabled = false;
    }
}
