
/*
 * In-game HUD that holds the gameplay panels and has one method per panel, each passing it to the
 * base HUD Show. ShowIngamePanel also turns off the background, and ShowGameResumePanel forwards
 * an optional callback.
 */
using Sydelio;
using Sydelio.Common;

using System;

using UnityEngine;

public class MenuInGame : HUD
{
    #region PROPERTIES
    #region Panel

    [Header("Panel")]
    [SerializeField] public IngamePanel IngamePanel;
	[SerializeField] public GameWinPanel GameWinPanel;
    [SerializeField] GameOverPanel GameOverPanel;
	[SerializeField] GameRevivePanel GameRevivePanel;
	[SerializeField] GamePausePanel GamePausePanel;
	[SerializeField] GameResumePanel GameResumePanel;
    #endregion

    #region Singleton
    public static MenuInGame Instance { get; private set; }

	/// <summary>
	/// Only the first instance to wake becomes Instance; later ones leave it unchanged.
	/// </summary>
	protected override void OnAwake() {
		if(Instance == null) {
			Instance = this;
		}
    }
    #endregion

	#endregion

	#region PUBLIC METHODS

	public void ShowPausePanel()
	{
        Show(GamePausePanel);
	}


	public void ShowIngamePanel()
	{
        Show(IngamePanel);
        ShowBackground(false);
    }

    public void ShowGameOverPanel()
	{
		Show(GameOverPanel);
	}

	public void ShowGameWinPanel()
	{
        Show(GameWinPanel);
	}

	public void ShowGameRevivePanel()
	{
        Show(GameRevivePanel);
	}

	public void ShowGameResumePanel(System.Action callback = null)
	{
        Show(GameResumePanel, callback);
	}

	#endregion
}
