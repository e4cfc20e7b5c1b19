using UnityEngine;
using System;
using Sydelio.Common;
using DG.Tweening;

/// <summary>
/// Singleton host for pop-up frames; kept across scene loads so the back-key quit prompt works in
/// every scene.
/// </summary>
public class Popup : HUD {
    
    #region Unity's fields
    [Header("Popup")]
    [SerializeField] private ConfirmPopup ConfirmPopup;
    public RatePopup RatePopup;

    #endregion

    #region Properties

    public static Popup Instance { get; private set; }

    #endregion

    #region Unity's Methods

    protected override void OnAwake() {
        // A second Popup in a later scene leaves Instance untouched, so the first one stays the
        // only target.
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    protected override void OnUpdate() {
        // The quit prompt opens only when no Menu exists and no frame is showing, so Escape never
        // stacks it over another dialog.
        if (Input.GetKeyUp(KeyCode.Escape) && Menu.Instance == null && CurrentFrame == null) {
            ShowQuitGamePopup();
        }
    }

    #endregion

    #region Methods

    public void ShowPopup<T>(GameObject popupPrefab, object data = null, Transform parent = null, bool dissmissCurrent = true) where T : MonoFrame {
        // Clone returns null when the prefab lacks a T component, and then nothing is shown.
        var clone = Clone<T>(popupPrefab, parent);
        if (clone != null) Show(clone, data, dissmissCurrent, false, true);
        // Re-read every call because Camera.main can change after a scene load while this canvas
        // persists.
        GetComponent<Canvas>().worldCamera = Camera.main;
    }


    /// <summary>
    /// Clones the specified prefab.
    /// </summary>
    /// <returns>The clone.</returns>
    /// <param name="prefab">Prefab.</param>
    private MonoFrame Clone<T>(GameObject prefab, Transform parent = null) where T : MonoFrame {
        // Without a parent the clone goes under this popup's own transform.
        var clone = prefab.Spawn(parent != null ? parent : transform);

        // Last sibling draws on top of earlier frames and fills the parent, whatever scale the
        // prefab was saved with.
        clone.transform.SetAsLastSibling();
        clone.transform.localScale = Vector3.one;
        (clone.transform as RectTransform).SetFullStretchOffset();

        T instance = clone.GetComponent<T>();
        if (instance != null) {
            instance.IsInstance = true;
        } else {
            // A prefab without T is discarded at once so no orphaned object stays under the
            // canvas.
            Destroy(clone);
        }
        return instance;
    }


    /// <summary>
    /// Shows the confirm popup.
    /// </summary>
    /// <param name="yesAction">Action will invoke when user click yes button</param>
    /// <param name="noAction">Action will invoke when user click yes no</param>
    /// <param name="content">Content message.</param>
    /// <param name="title">Title.</param>
    /// <param name="tapToHide">If true, user do not need to click any button to dissmiss popup</param>
    /// <param name="leftBtnTitle">Left button title.</param>
    /// <param name="rightBtnTitle">Right button title.</param>
    public void ShowConfirmPopup(Action yesAction, Action noAction, string content, string title = "", bool tapToHide = true, string leftBtnTitle = "Yes", string rightBtnTitle = "No") {
        ConfirmPopup popup = null;
        // If the scene's ConfirmPopup is already in use, a copy is made beside it so the open one
        // keeps its callbacks and text.
        if (Contains(ConfirmPopup)) {
            popup = (ConfirmPopup)Clone<ConfirmPopup>(ConfirmPopup.gameObject, ConfirmPopup.transform.parent);
        } else {
            popup = ConfirmPopup;
        }
        // Re-sorted even when reusing the scene popup so it draws above frames opened since.
        popup.transform.SetAsLastSibling();
        popup.Init(yesAction, noAction, content, title, leftBtnTitle, rightBtnTitle);
        // tapToHide travels as the frame data; ConfirmPopup.Show reads it as the
        // tap-outside-to-hide flag.
        Show(popup, tapToHide, false, true, false);
    }

    /// <summary>
    /// Shows the confirm popup.
    /// </summary>
    /// <param name="yesAction">Action will invoke when user click yes button</param>
    /// <param name="content">Content message.</param>
    /// <param name="useOnlyOKButton">If true, In the confirm popup we must have a button has title is "OK", or one left button and one right button</param>
    /// <param name="title">Title.</param>
    public void ShowConfirmPopup(Action yesAction, string content, bool useOnlyOKButton = true, string title = "", bool hideWhenButton = true) {
        ConfirmPopup popup = null;
        if (Contains(ConfirmPopup)) {
            popup = (ConfirmPopup)Clone<ConfirmPopup>(ConfirmPopup.gameObject, ConfirmPopup.transform.parent);
        } else {
            popup = ConfirmPopup;
        }
        popup.transform.SetAsLastSibling();
        popup.Init(yesAction, content, useOnlyOKButton, title, hideWhenButton);
        // Data is always true here, so OK-style popups can always be dismissed by tapping outside.
        Show(popup, true, true, true, false);
    }

    public void ShowQuitGamePopup() {
        // No-action is null, so choosing No only closes the prompt.
        ShowConfirmPopup(Global.Instance.QuitGame, null, "Are you sure?", "Quit");
    }


    public bool AnyFrameActive() {
        return CurrentFrame != null;
    }
    #endregion

}
