/*
 * Holds the in-game and end-of-game panels and routes every request to show one through the
 * inherited Show, passing panel data where needed. The first instance to wake becomes the static
 * Instance that the panels call back into.
 */
using System;
using Sydelio.Common;
using UnityEngine;

public class MenuEndGame : HUD
{
    #region Inspector

    /// <summary>
    /// Panels are assigned in the Inspector; IngamePanel and GameWinPanel are public so other code
    /// can call their setup methods directly.
    /// </summary>
    [Header("Panel"), SerializeField] private MiniResultPanel MiniResultPanel;

    [SerializeField]
    public IngamePanel IngamePanel;

    [SerializeField] public GameWinPanel GameWinPanel;
    [SerializeField] private GameOverPanel GameOverPanel;
    [SerializeField] private GameRevivePanel GameRevivePanel;
    [SerializeField] private GamePausePanel GamePausePanel;
    [SerializeField] private GameResumePanel GameResumePanel;

    #endregion

    public static MenuEndGame Instance { get; private set; }

    protected override void OnAwake()
    {
        // Only the first instance is kept; a later one leaves Instance unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void ShowPausePanel()
    {
        // The pause panel is shown without animation.
        Show(this.GamePausePanel, null, false);
    }

    public void ShowMiniResultPanel(MiniResultPanel.ShowType showType)
    {
        // showType is passed as panel data.
        Show(this.MiniResultPanel, showType);
    }

    public void ShowIngamePanel()
    {
        // Everything else is hidden first, so only the in-game panel stays on screen.
        HideAll();
        Show(this.IngamePanel);
        ShowBackground(false);
    }

    public void ShowGameOverPanel()
    {
        Show(this.GameOverPanel);
    }

    public void ShowGameWinPanel()
    {
        Show(this.GameWinPanel);
    }

    public void ShowGameRevivePanel()
    {
        Show(this.GameRevivePanel);
    }

    public void ShowGameResumePanel(Action callback = null)
    {
        // The callback travels as panel data; GameResumePanel casts it back to an Action and runs
        // it on resume.
        Show(this.GameResumePanel, callback);
    }
}
