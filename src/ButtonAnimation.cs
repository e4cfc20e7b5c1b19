/*
 * Extension methods that give buttons press feedback with DOTween scale tweens. The Button
 * overloads shrink to 0.95 on press and return to 1 on release over 0.1 s, on the button's
 * RectTransform or on one found under it. The ButtonBase overloads scale a given child to that
 * button's own ScaleDownValue and ScaleUpValue.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class ButtonAnimation {
    public static void doButtonAnimationDown(this UnityEngine.UI.Button btn, bool fromChild = false) {
        if(fromChild) {
            RectTransform _child = btn.GetComponentInChildren<RectTransform>();
            if(_child) {
                _child.DOScale(new Vector3(0.95f, 0.95f, 1), 0.1f);
            }
        } else {
            btn.GetComponent<RectTransform>().DOScale(new Vector3(0.95f, 0.95f, 1), 0.1f);
        }
    }

    public static void doButtonAnimationUp(this UnityEngine.UI.Button btn, bool fromChild = false) {
        if(fromChild) {
            RectTransform _child = btn.GetComponentInChildren<RectTransform>();
            if(_child) {
                _child.DOScale(new Vector3(1f, 1f, 1), 0.1f);
            }
        } else {
            btn.GetComponent<RectTransform>().DOScale(new Vector3(1, 1, 1), 0.1f);
        }
    }

    public static void doButtonAnimationDown(this ButtonBase btn, UnityEngine.RectTransform child) {
        // A ButtonBase whose background child was not found passes null here, and nothing is
        // animated.
        if(child == null)
            return;

        child.DOScale(new Vector3(btn.ScaleDownValue,btn.ScaleDownValue, 1), 0.1f);
    }

    public static void doButtonAnimationUp(this ButtonBase btn, UnityEngine.RectTransform child) {
        if (child == null)
            return;

        child.DOScale(new Vector3(btn.ScaleUpValue, btn.ScaleUpValue, 1), 0.1f);
    }


    public static void buttonSlowAnimation(this UnityEngine.UI.Button btn) {
        // Shrinks over 0.5 s, then grows back in the completion callback, so one call makes a 1 s
        // pulse.
        btn.GetComponent<RectTransform>().DOScale(new Vector3(0.95f, 0.95f, 1), 0.5f).OnComplete(() => {
            btn.GetComponent<RectTransform>().DOScale(new Vector3(1,1,1), 0.5f);
        });
    }
}
