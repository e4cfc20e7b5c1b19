/*
 * Info button that either toggles a label or opens a popup with stored text. SetText updates
 * whichever one the show type uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipInfomation : MonoBehaviour {
	public enum ShowType {
		Label,
		Popup
	}

	[SerializeField] ShowType showType;
	[SerializeField] Button infoBtn;
    [SerializeField] GameObject infoLabel;

	[SerializeField] string content;

	// Use this for initialization
	void Start () {
		// Both references are needed, even in popup mode, or the button stays unwired.
		if(infoBtn == null || infoLabel == null) {
			return;
		}

		infoBtn.onClick.AddListener(OnClick_InfoBtn);
	}

	void OnClick_InfoBtn() {
			if(showType == ShowType.Label) {
				infoLabel.SetActive(!infoLabel.activeSelf);

			} else if(showType == ShowType.Popup) {
				Popup.Instance.ShowConfirmPopup(null, content, true, "What is this?");
			}
	}

	public void SetText(string infomation) {
		if(showType == ShowType.Popup) {
			content = infomation;
		} else {
			// Legacy Text is tried first, then TMP text; with neither, the text is dropped.
			Text text = infoLabel.GetComponentInChildren<Text>();
			if(text == null) {
				TMPro.TMP_Text tmpText = infoLabel.GetComponentInChildren<TMPro.TMP_Text>();
				if(tmpText != null) {
					tmpText.text = infomation;
				}
			}
			if(text != null) {
				text.text = infomation;
			}
		}
	}
}
