/*
 * Dialog for a mini mode. Show writes that mode's dialog line plus a rich-text reward line and
 * moves to the given rect's anchored position. It then mirrors itself to face left or right,
 * activates, and rebuilds its vertical layout at once so the size matches the new text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MiniModeRewardDialog : MonoBehaviour {
    [SerializeField]
    [Header("UI References")]
    private VerticalLayoutGroup _groupVetical;
    [SerializeField]
    private TMP_Text _txtContent;
    [SerializeField]
    private RectTransform _rect;
    [SerializeField]
    [Header("DataSource")]
    private DialogData _dataSource;



    private void Awake() {
        _rect = GetComponent<RectTransform>();
    }


    public void Show(MiniModeType mode, RectTransform rect, bool leftSide) {
        // ListDialog is indexed by the enum's integer value, so its entries follow the
        // MiniModeType order.
        _txtContent.text = string.Format("{0}\n{1}",_dataSource.ListDialog[(int)mode], GetReward(mode));
        _rect.anchoredPosition = rect.anchoredPosition;
        transform.localScale = new Vector3(leftSide ? 1 : -1, 1,1);
        // Mirrors the text a second time so it still reads left to right: -1 on the dialog times
        // -1 here gives 1.
        _txtContent.transform.localScale = new Vector3(leftSide ? 1 : -1, 1, 1);
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(_groupVetical.rectTransform());
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    private string GetReward(MiniModeType mode) {
        switch (mode) {
            case MiniModeType.DEFEND:
                return "<align=\"center\"><color=#77665b>Reward</align>\n<sprite=\"MiniMode_Reward\" name=\"banhchung_minimode\">\n\n";
            case MiniModeType.MATRIX:
                return "<align=\"center\"><color=#77665b>Reward</align>\n<sprite=\"MiniMode_Reward\" name=\"banhday_minimode\">\n\n";
            case MiniModeType.JUMPQUEST:
                return "<align=\"center\"><color=#77665b>Reward</align>\n<sprite=\"MiniMode_Reward\" name=\"banhcom_minimode\">\n\n";
        }

        // Modes without a case get no reward line.
        return string.Empty;
    }
}
