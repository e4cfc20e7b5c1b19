/*
 * Reveals an Image by tweening its RectTransform size from zero up to a stored size, and shows a
 * text label as it opens. Init runs in Awake, or on demand from DoScroll; it records the current
 * size as the target and collapses the rect to zero. While the left mouse button is held outside
 * the rect, Update deactivates the whole object.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScrollImageComponent : MonoBehaviour
{
    private Image img;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Vector2 originSizeDelta;
    private bool isInit = false;

    private void Awake()
    {
        Init();
    }

    [ContextMenu("Set sizedelta")]
    public void SetSizedelta()
    {
        // Editor context-menu helper. Init replaces this value with the live size whenever it
        // runs.
        originSizeDelta = GetComponent<RectTransform>().sizeDelta;
    }

    private void Init()
    {
        isInit = true;
        text.gameObject.SetActive(false);
        img = GetComponent<Image>();
        // The size has to be read before the next line zeroes it, or the tween target would be
        // zero.
        originSizeDelta = img.rectTransform.sizeDelta;
        img.rectTransform.sizeDelta = Vector2.zero;
    }

    public void DoScroll(float time = 0.15f, System.Action oncomplete = null)
    {
        if (!isInit) Init();
        // Resetting to zero on every call makes each call replay the reveal from fully collapsed.
        img.rectTransform.sizeDelta = Vector2.zero;
        text.gameObject.SetActive(true);
        img.rectTransform.DOSizeDelta(originSizeDelta, time).OnComplete(() =>
        {
            oncomplete?.Invoke();
        });
    }

    void Update()
    {
        // Checked every frame while the button is held, testing the cursor against the rect as
        // seen by Camera.main.
        if (Input.GetMouseButton(0))
            if (gameObject.activeSelf && !RectTransformUtility.RectangleContainsScreenPoint(gameObject.GetComponent<RectTransform>(), Input.mousePosition, Camera.main))
            {
                gameObject.SetActive(false);
            }
    }
}
