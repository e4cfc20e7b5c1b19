/*
 * Shows a configured text on a board and fades it in over 0.3 s when an object on the Character
 * layer enters the trigger, fading it out on exit.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NoticeBoard : MonoBehaviour
{
    [SerializeField] private TMP_Text _textMain;
    [SerializeField] private string _textToShowContent = string.Empty;

    private void Start()
    {
        _textMain.text = _textToShowContent;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("Character"))
            return;

        _textMain.gameObject.SetActive(true);
        _textMain.DOFade(1, 0.3f);
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("Character"))
            return;

        // Fading out only drops the alpha; the text object stays active.
        _textMain.DOFade(0, 0.3f).OnComplete((() =>
        {
        }));
    }
}
