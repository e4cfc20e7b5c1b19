/*
 * Damage number on a legacy Text. Show writes the value, and floatUp tweens the anchored Y to
 * StartAnchorPos.y over 0.2 seconds.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class TakeDamageText : MonoBehaviour {
    public Vector2 StartAnchorPos;
    private Text _text;
    public Font CritFont;
    public bool Floated;

    private void OnEnable() {
    }

    private void Awake() {
        _text = GetComponent<Text>();
    }
    // Use this for initialization
    void Start () {
		
	}

    public void Show(float damage, bool crit = false) {
        // Covers Show being called before Awake.
        if(!_text) {
            _text = GetComponent<Text>();
        }
        if(crit) {
            _text.font = CritFont;
        }
        // The cast truncates toward zero, so 12.9 shows as 12.
        int num = (int)(damage);

        _text.text = "" + num;
        _text.enabled = true;
        floatUp();
    }

    public void floatUp(bool randomX = true, bool randomY = false) {
        Floated = true;
        _text.rectTransform.DOAnchorPosY(StartAnchorPos.y, 0.2f).OnComplete(() => {
        });
    }
}
