/*
 * A Unity Button that shows presses with a scale tween on itself or on a child named background,
 * or with the standard color transition, chosen by a serialized animation type. Awake resolves the
 * background child, notification dot, title labels and image once, and the setters later rely on
 * those cached references. Pointer down starts the press animation and a one-second hold timer
 * that raises OnHolding. Pointer up cancels the timer, clears the flag, reverses the animation and
 * plays the button sound. The remaining methods swap titles, sprites, tints, interactable state
 * and the notification dot.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ButtonBase : Button {
    /// <summary>
    /// SCALEDOWN scales the button itself, SCALEDOWN_CHILD scales the child found as background,
    /// and COLOR uses the Selectable color transition.
    /// </summary>
    private enum AnimationType {
        SCALEDOWN,
        COLOR,
        SCALEDOWN_CHILD,
    }

    public enum TitleType {
        NONE,
        TMP,
        Text,
    }

    [SerializeField]
    AnimationType _animationType;

    [SerializeField]
    TitleType titleType;

    [Header("Refs - No need set in UI")]
    [SerializeField] private RectTransform _background;
    [SerializeField] private Image _imageButton;

    [SerializeField] private TextMeshProUGUI _txtTitleTMP;
    [SerializeField] private Text _txtTitleText;

    [SerializeField] private GameObject _DotNotification;

    /// <summary>
    /// True once the pointer has stayed down for one second; cleared on pointer up.
    /// </summary>
    [HideInInspector]
    public bool OnHolding;

    [Header("Custom Params")]
    [Range(0, 2)]
    [SerializeField]
    float _scaleUpValue = 1;
    public float ScaleUpValue => _scaleUpValue;

    [Range(0, 2)]
    [SerializeField]
    float _scaleDownValue = 0.95f;

    public float ScaleDownValue => _scaleDownValue;

    bool _canClick = true;

    Coroutine _holdingRoutine;

    protected override void Awake() {
        Transform _childReference = null;

        // Only SCALEDOWN_CHILD looks for the background child, and the notification dot is taken
        // from inside it unless one was assigned in the Inspector.
        if(_animationType == AnimationType.SCALEDOWN_CHILD) {
            _childReference = transform.Find("background");
            if(_childReference != null) {
                _background = _childReference.GetComponent<RectTransform>();
                if(_DotNotification == null && _childReference.Find("notification") != null) {
                    _DotNotification = _childReference.Find("notification").gameObject;
                }
            }
        }

        // With no background child, the label and image lookups fall back to the button's own
        // transform.
        if(_childReference == null) {
            _childReference = transform;
        }

        if(!_txtTitleTMP) {
            _txtTitleTMP = _childReference.GetComponentInChildren<TextMeshProUGUI>();
        }

        if(!_txtTitleText) {
            _txtTitleText = _childReference.GetComponentInChildren<Text>();
        }

        // In child mode this is the background's Image, so tints and sprites reach the scaled
        // graphic.
        _imageButton = _childReference.GetComponent<Image>();

        // NONE, the first enum value, is resolved here: legacy Text wins if one was found,
        // otherwise TMP.
        if(titleType == 0) {
            titleType = _txtTitleText ? TitleType.Text : TitleType.TMP;
        }
    }

    public override void OnPointerDown(PointerEventData eventData) {
        // Stops a hold timer left from an earlier press so two timers never run at once.
        if(_holdingRoutine != null) StopCoroutine(_holdingRoutine);

        // A non-interactable button gets no animation and no hold timer.
        if(!interactable) return;
        switch(_animationType) {
            case AnimationType.SCALEDOWN:
                this.doButtonAnimationDown(false);
                break;
            case AnimationType.SCALEDOWN_CHILD:
                this.doButtonAnimationDown(_background);
                break;
            case AnimationType.COLOR:
                // Only the COLOR type passes the event on to Button, so only it gets Selectable's
                // pressed color.
                base.OnPointerDown(eventData);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        _holdingRoutine = StartCoroutine(DelayOnHolding());
    }

    public override void OnPointerUp(PointerEventData eventData) {
        if(_holdingRoutine != null) StopCoroutine(_holdingRoutine);

        OnHolding = false;

        // Runs before the interactable check so the color transition leaves its pressed state even
        // when the button was disabled mid-press.
        if(_animationType == AnimationType.COLOR) base.OnPointerUp(eventData);

        // Disabled buttons skip the release animation and the sound.
        if(!interactable) return;
        switch(_animationType) {
            case AnimationType.SCALEDOWN:
                this.doButtonAnimationUp(false);
                break;
            case AnimationType.SCALEDOWN_CHILD:
                this.doButtonAnimationUp(_background);
                break;
            case AnimationType.COLOR:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        if(SoundManager.instance)
            SoundManager.instance.PlayButtonSe();
    }

    IEnumerator DelayOnHolding() {
        yield return new WaitForSeconds(1.0f);
        OnHolding = true;
    }

    IEnumerator DelayOnClick() {
        _canClick = false;
        yield return new WaitForSeconds(0.5f);
        _canClick = true;
    }

    /// <summary>
    /// The titleType parameter hides the field of the same name. The chosen label is shown and the
    /// other hidden. If the chosen label is missing nothing changes, e.g. SetTitle("Go",
    /// TitleType.Text) on a button with only a TMP label is ignored.
    /// </summary>
    public void SetTitle(string title, TitleType titleType = TitleType.TMP) {
        if(titleType == TitleType.TMP && _txtTitleTMP) {
            _txtTitleTMP.gameObject.SetActive(true);
            _txtTitleTMP.text = title;
            if(_txtTitleText) {
                _txtTitleText.gameObject.SetActive(false);
            }
        } else if(titleType == TitleType.Text && _txtTitleText) {
            _txtTitleText.gameObject.SetActive(true);
            _txtTitleText.text = title;
            if(_txtTitleTMP) {
                _txtTitleTMP.gameObject.SetActive(false);
            }
        }
    }

    public void SetSprite(Sprite sprite) {
        // In child mode the visible sprite is on the background's Image; otherwise it is
        // Selectable.image, the target graphic.
        if(_animationType == AnimationType.SCALEDOWN_CHILD) {
            _imageButton.sprite = sprite;
        } else {
            image.sprite = sprite;
        }
    }

    public void SetState(bool active, Sprite sprite) {
        interactable = active;
        // Unlike SetSprite, this always writes the Image on the button's own object.
        this.GetComponent<Image>().sprite = sprite;
    }

    public void SetImageColor(Color32 color) {
        if(!_imageButton) return;
        _imageButton.color = color;
    }
    public void SetImageColor(Color color) {
        if(!_imageButton) return;
        _imageButton.color = color;
    }

    public void SetState(bool active) {
        interactable = active;

        // Interactable is tinted white and disabled gray; in child mode the background's Image
        // carries the tint.
        var color = active ? Color.white : Color.gray;

        if(_animationType == AnimationType.SCALEDOWN_CHILD) {
            if(_background) {
                _background.GetComponent<Image>().color = color;
            }
        } else {
            if(_imageButton) {
                _imageButton.color = color;
            }
        }
    }

    /// <summary>
    /// A focused tab is drawn white and the others gray; it stays interactable either way.
    /// </summary>
    public void SetFocus(bool focus) {
        SetImageColor(focus ? Color.white : Color.gray);
    }

    public void SetInteract(bool active, float delayTime = 0f, float timeToRestate = 0f) {
        StartCoroutine(DoState(active, delayTime, timeToRestate));
    }

    public void SetInteract2(bool active) {
        interactable = active;
        var txt = transform.GetComponentInChildren<TextMeshProUGUI>();
        if(txt != null) {
            // Only the first TextMeshProUGUI under the button is recolored, with one hex color per
            // state.
            txt.color = active ? Utilities.hexToColor("FFFFFF") : Utilities.hexToColor("FFFFFF52");
        }
    }

    /// <summary>
    /// previousState is read when the coroutine starts, before the delay. Example: from
    /// interactable, SetInteract(false, 0, 2) disables now and re-enables after 2 s, while
    /// timeToRestate 0 keeps the new state.
    /// </summary>
    IEnumerator DoState(bool active, float delayTime = 0f, float timeToRestate = 0f) {
        var previousState = interactable;

        yield return new WaitForSeconds(delayTime);
        interactable = active;
        if(timeToRestate > 0) {
            yield return new WaitForSeconds(timeToRestate);
            interactable = previousState;
        }
    }

    public void SetNotification(bool show, string text = "") {
        if(_DotNotification == null) return;

        // SetActive is only called when the visible state actually changes.
        if(_DotNotification.activeSelf != show) {
            _DotNotification.SetActive(show);
        }

        // An empty text leaves the label's current text in place.
        if(string.IsNullOrEmpty(text)) return;

        var notiItem = _DotNotification.GetComponentInChildren<TextMeshProUGUI>();
        if(notiItem != null) notiItem.text = text;
    }

    public void HideBtn() {
        this.gameObject.SetActive(false);
    }

    public void ShowBtn() {
        this.gameObject.SetActive(true);
    }

    public void DeactiveBtn() {
        this.interactable = false;
    }

    public void SetupScaleChild() {
        // The object returned by Spawn becomes a child named background that fills the button, so
        // SCALEDOWN_CHILD can scale it instead of the root.
        var _child = this.gameObject.Spawn(this.transform);
        _child.name = "background";
        var rect = _child.GetComponent<RectTransform>();
        rect.localScale = Vector3.one;
        rect.SetFullStretchAnchorPreset();
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;

        // Removes the copied ButtonBase so the child does not act as a second button.
        if(_child.GetComponent<ButtonBase>()) {
            DestroyImmediate(_child.GetComponent<ButtonBase>());
        }

        // The root image turns transparent, leaving the child's copy as the visible graphic.
        image.color = Color.clear;

        _animationType = AnimationType.SCALEDOWN_CHILD;
    }

    public void SetImageButton(Image img) {
        _imageButton = img;
    }
}
