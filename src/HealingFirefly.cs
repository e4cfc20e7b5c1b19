/*
 * Flies a healing effect toward the player's HP bar, starting 0.2 seconds after it appears.
 */
using DG.Tweening;
using UnityEngine;

public class HealingFirefly : MonoBehaviour {

    private void Start()
    {
        Invoke("MoveToHPBar", 0.2f);
    }

    private void MoveToHPBar()
    {
        if (GameManager.Instance.playerController._hpBar == null)
            return;
        Transform total = GameManager.Instance.playerController._hpBar.transform.Find("total");
        Vector3 screenpos = new Vector3();
        // Projects the bar's total child to screen space with the main camera, then back to a
        // world point on that rect's plane as the 0.3-second move target.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(total.rectTransform(), GameManager.Instance.MainCamera.WorldToScreenPoint(total.position), GameManager.Instance.MainCamera, out screenpos);
        transform.DOMove(screenpos, 0.3f, false).OnComplete(delegate()
        {
            
        });
    }
}
