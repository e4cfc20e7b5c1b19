/*
 * Runs the splash screen on top of LoadingData. While data loads, it preloads the scene at build
 * index 2 with activation held back, builds the prefab pools, and resets saved data (keeping
 * DataVersion) when the tutorial has not been played. Once ReadyToPlay runs, the play button is
 * enabled. Tapping it animates the label and plays the camera exit transition before the preloaded
 * scene is allowed to activate. Popup and loading-icon hooks forward to shared singletons.
 */
using System.Collections;
using DG.Tweening;
using Sydelio;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScene : LoadingData
{
	[SerializeField]
	private TMP_Text loadingText;

	[SerializeField]
	private Button playBtn;

	private AsyncOperation nextScene;

	protected override void Start()
	{
		// The button stays disabled until ReadyToPlay enables it, so a tap cannot activate the
		// scene before data loading finishes.
		playBtn.interactable = false;
		base.Start();
	}

	protected override void InitLocalData(System.Action completedCallback)
	{
		nextScene = SceneManager.LoadSceneAsync(2);
		// With activation off, the load does not switch scenes until IEGoToGame sets this flag
		// back to true.
		nextScene.allowSceneActivation = false;
		Global.Instance.PrefabCache.InitPoolPrefab();
		if (!PrefData.PlayedTutorial)
		{
			// DataVersion is read before ResetAllData and written back afterwards, so a reset
			// player keeps the stored data version.
			int dataVersion = PrefData.DataVersion;
			PrefData.ResetAllData();
			PrefData.DataVersion = dataVersion;
		}
		DataManager.instance.ShowServerMessage();
		DataManager.instance.InitData(completedCallback);
	}

	protected override void ReadyToPlay()
	{
		loadingText.text = "Tap to play";
		playBtn.onClick.AddListener(OnClickPlayBtn);
		playBtn.interactable = true;
	}

	private void OnClickPlayBtn()
	{
		StartCoroutine(IEGoToGame());
	}

	private IEnumerator IEGoToGame()
	{
		loadingText.transform.DOScale(3f, 1f);
		loadingText.DOFade(0f, 1f);
		// Disabling the button stops a second tap from starting another transition.
		playBtn.interactable = false;
		// The first wait gives the label 0.35 s to grow and fade before the camera exit transition
		// starts. The next wait gives that transition 0.5 s before the scene may activate.
		yield return new WaitForSeconds(0.35f);
		Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTransitionsFX.Instance.TransitionExit();
		yield return new WaitForSeconds(0.5f);
		if (nextScene != null)
		{
			nextScene.allowSceneActivation = true;
		}
		Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTransitionsFX.Instance.TransitionEnter();
	}

	protected override void ShowConfirmPopup(System.Action yesAction, System.Action noAction, string content, string header, string yesTitle = "Yes", string noTitle = "No")
	{
		Popup.Instance.ShowConfirmPopup(yesAction, noAction, content, header, false, yesTitle, noTitle);
	}

	protected override void ShowLoadingIcon()
	{
		LoadingIcon.Instance.Show();
	}

	protected override void HideLoadingIcon()
	{
		LoadingIcon.Instance.Hide();
	}

	/// <summary>
	/// Exits at once when no label is assigned. Otherwise it steps the label from zero to three
	/// dots every 0.35 s, a full cycle each 1.4 s, until the coroutine is stopped.
	/// </summary>
	protected override IEnumerator IELoadingProgress()
	{
		if (loadingText == null)
		{
			yield break;
		}
		WaitForSeconds wait = new WaitForSeconds(0.35f);
		while (true)
		{
			loadingText.text = "Loading data";
			yield return wait;
			loadingText.text = "Loading data.";
			yield return wait;
			loadingText.text = "Loading data..";
			yield return wait;
			loadingText.text = "Loading data...";
			yield return wait;
		}
	}
}
