/*
 * Fills a mini-mode description panel for one of three modes and reveals it. Show sets a fixed
 * title, takes the body text authored in the inspector and a fixed level label for the chosen
 * mode, moves the scroll view back to its top and activates the description object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Sydelio.Common;
using DG.Tweening;
using UniRx;

public class EquipmentMinimodePanel : MonoBehaviour
{
    [SerializeField]
    [Header("Minimode references")]
    RectTransform miniModeDescription;

    [SerializeField]
    ScrollRect miniModeScrollRect;

    [SerializeField]
    TMP_Text txtName;
    [SerializeField]
    TMP_Text txtLevel;
    [SerializeField]
    TMP_Text txtMiniModeContent;

    [TextArea]
    [SerializeField]
    string defendContent;

    [TextArea]
    [SerializeField]
    string matrixContent;

    [TextArea]
    [SerializeField]
    string jumpQuestContent;

    public void Show(MiniModeType type)
    {
        txtName.text = "Mini Mode";
        // An unlisted mode keeps whatever body and level text the previous call left, but the
        // panel is still scrolled and shown.
        switch (type)
        {
            case MiniModeType.DEFEND:
                txtMiniModeContent.text = defendContent;
                txtLevel.text = "Cuisine Sprint";
                break;
            case MiniModeType.MATRIX:
                txtMiniModeContent.text = matrixContent;
                txtLevel.text = "Sky Labyrinth";
                break;

            case MiniModeType.JUMPQUEST:
                txtMiniModeContent.text = jumpQuestContent;
                txtLevel.text = "Frosty Leap";
                break;

            default:
                break;
        }
        // A normalized value of 1 is the top, so long text opens at its first line.
        miniModeScrollRect.verticalNormalizedPosition = 1;
        miniModeDescription.gameObject.SetActive(true);
    }
}
