using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Confirm box for resetting passive stats: shows the cost; Yes runs the reset, both buttons close.
/// </summary>
public class ResetStatsPanel : MonoBehaviour
{
    [SerializeField] private TMP_Text txtCost;
    [SerializeField] private ButtonBase btnYes;
    [SerializeField] private ButtonBase btnNo;

    private Action onYes;

    private void Awake()
    {
        btnYes.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            if (onYes != null) onYes();
        });
        btnNo.onClick.AddListener(() => gameObject.SetActive(false));
    }

    public void UpdateAndShowResetPanel(Action onYes, string cost)
    {
        this.onYes = onYes;
        txtCost.text = cost;
        gameObject.SetActive(true);
    }
}
