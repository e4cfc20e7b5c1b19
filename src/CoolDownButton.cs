/*
 * Shows a cooldown on an ETCButton. StartCoolDown deactivates the button and fills the cooldown_bg
 * child image from empty to full over the given seconds, then reactivates the button and clears
 * the fill.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CoolDownButton : MonoBehaviour {

    ETCButton _button;
    Image _cooldownBG;

    public bool _isInCooldown = false;

    void Awake() {
        _button = GetComponent<ETCButton>();
        // Needs a child named cooldown_bg with an Image; Start then empties its fill.
        _cooldownBG = transform.Find("cooldown_bg").GetComponent<Image>();
    }

    // Use this for initialization
    void Start() {
        _cooldownBG.fillAmount = 0f;
    }

    // Update is called once per frame
    void Update() {
        if(Input.GetKeyDown(KeyCode.C)) {
            StartCoolDown(5f);
        }
    }

    public void StartCoolDown(float cooldownTime) {
        _isInCooldown = true;
        if(_button)
            _button.activated = false;
        _cooldownBG.DOFillAmount(1f, cooldownTime).OnComplete(() => {
            _isInCooldown = false;
            if(_button)
                _button.activated = true;
            _cooldownBG.fillAmount = 0f;
        });
    }
}
