/*
 * A tutorial board that shows its background and text when a Character-layer object enters the
 * trigger and hides them on exit. On both enter and exit it enables the control tied to its
 * TutorialType through GameManager's ButtonController, or activates the finish gate for End.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TutorialBoard : MonoBehaviour
{
    [SerializeField] private TextMeshPro _textMain;
    [SerializeField] private GameObject _mainBG;
    [SerializeField] private GameObject _FinishGate;
    public TutorialType type;
    [SerializeField] private string _textToShowContent = string.Empty;

    private void Start()
    {
        _textMain.text = _textToShowContent;
        _mainBG.SetActive(false);
    }

    private void ActiveController()
    {
        switch (type)
        {
            case TutorialType.Move:
                GameManager.Instance.ButtonController.ShowMoveController(true);
                break;
            case TutorialType.Attack1:
                GameManager.Instance.ButtonController.ShowAttack1Controller(true);
                break;
            case TutorialType.Attack2:
                GameManager.Instance.ButtonController.ShowAttack2Controller(true);
                break;
            case TutorialType.Jump:
                GameManager.Instance.ButtonController.ShowJumpController( true);
                break;
            case TutorialType.End:
                _FinishGate.SetActive(true);
                break;
            default:
                // Any TutorialType value outside the listed cases throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("Character"))
            return;
        // The activeSelf check keeps a repeated enter from restarting the fade-in.
        if (!_mainBG.activeSelf)
        {
            _mainBG.SetActive(true);
            _mainBG.GetComponent<SpriteRenderer>().DOFade(1, 0.3f);
            _textMain.gameObject.SetActive(true);
            _textMain.DOFade(1, 0.3f);
        }
        // Runs on every Character enter, even when the board is already showing.
        ActiveController();
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("Character"))
            return;
        if (_mainBG.activeSelf)
        {
            // The null check covers _mainBG being destroyed before the 0.3 s fade ends, since
            // Unity's comparison treats destroyed objects as null.
            _mainBG.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).OnComplete((() =>
            {
                if (_mainBG != null)
                {
                    _mainBG.SetActive(false);
                }
            }));
            
            _textMain.DOFade(0, 0.3f).OnComplete((() =>
            {
                if (_mainBG != null)
                {
                    _mainBG.SetActive(false);
                }
            }));
        }
        // Exit also calls ActiveController, so the same control is shown again with true.
        ActiveController();
    }
}
