/*
 * Base for UI canvases. Awake caches the Canvas, makes any CanvasScaler match screen height, and
 * looks up a child named MainTransform. Start gives the canvas the game's main camera. OnShow
 * activates the object and pops MainTransform from 80% to full size, while OnHide only deactivates
 * it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BaseCanvas : MonoBehaviour {
    protected RectTransform ThisRect;
    protected Canvas canvas;

    protected virtual void Awake() {
        canvas = GetComponent<Canvas>();

        var scaler = GetComponent<CanvasScaler>();
        if(scaler) {
            scaler.matchWidthOrHeight = 1;
        }

        var _transform = transform.Find("MainTransform");
        if(_transform != null) {
            ThisRect = _transform.GetComponent<RectTransform>();
        }
    }

    protected virtual void Start() {
        if(canvas != null) {
            canvas.worldCamera = GameManager.Instance.MainCamera;
        }
    }

    // Update is called once per frame
    protected virtual void Update() {
    }

    public virtual void OnShow() {
        // Already shown: return so the pop animation is not replayed.
        if (gameObject.activeSelf)
            return;

        gameObject.SetActive(true);

        if (ThisRect == null) return;
        ThisRect.localScale = new Vector3(0.8f, 0.8f, 1);
        ThisRect.DOScale(1f, 0.1f);
    }

    public virtual void OnHide() {
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }

    public virtual bool IsActive() {
        // Uses activeInHierarchy, so this is false while a parent is inactive even if this object
        // is active.
        return gameObject.activeInHierarchy;
    }
}
