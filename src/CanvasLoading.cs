/*
 * Runs a loading screen: it fades out a black overlay, scrolls three ground tiles behind the
 * player's current character, then fades the overlay back in and hides itself. LoadingIn turns the
 * object on and spawns the character. It then starts OnLoadingIn, which resets the tiles, turns on
 * scrolling in Update, invokes the caller's action, waits 1.6 seconds and calls LoadingOut.
 * GameManager.IsUIBusy stays true from LoadingIn until Hide runs when the fade-in completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using Spine.Unity;

public class CanvasLoading : MonoBehaviour
{
	public static CanvasLoading Instance;

	public enum LoadingNext {
		GamePlay,
		Home,
		OtherUI
	}
	public LoadingNext nextUI;

	[SerializeField] private Text _txtLoading;
	[SerializeField] private Image _imgBlackTop;
	[SerializeField] private RectTransform _imgGroundCenter;
	[SerializeField] private RectTransform _imgGroundLeft;
	[SerializeField] private RectTransform _imgGroundRight;
	[SerializeField] private float _groundSpeed;

	[SerializeField] private bool _showLoading;
	/// <summary>
	/// Which tile is currently leading the strip: 0 is center, 1 is right, 2 is left.
	/// </summary>
	private int _groundIndex;

	[SerializeField, Header("Skins")] 
	private Transform _character;
	[SerializeField] private SkeletonGraphic _e2Anim;
	[SerializeField] private SkeletonGraphic _e4Anim;
	[SerializeField] private SkeletonGraphic _e9Anim;

	protected virtual void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	private void Update()
	{
		if(!_showLoading)
			return;
		
		_imgGroundCenter.Translate(Vector2.left * Time.deltaTime * _groundSpeed);
		_imgGroundLeft.Translate(Vector2.left * Time.deltaTime * _groundSpeed);
		_imgGroundRight.Translate(Vector2.left * Time.deltaTime * _groundSpeed);

		// The tiles are 614 units wide; once the leading tile passes -307 (half its width), the
		// trailing tile jumps to the right end. From the Reset layout, center reaches -307 while
		// right is at 307, so left moves to 921.
		if (_groundIndex == 0 && _imgGroundCenter.anchoredPosition.x <= -307f)
		{
			_groundIndex = 1;
			_imgGroundLeft.anchoredPosition = new Vector2(_imgGroundRight.anchoredPosition.x + 614, _imgGroundCenter.anchoredPosition.y);
		}
		else if (_groundIndex == 1 && _imgGroundRight.anchoredPosition.x <= -307f)
		{
			_groundIndex = 2;
			_imgGroundCenter.anchoredPosition = new Vector2(_imgGroundLeft.anchoredPosition.x + 614, _imgGroundCenter.anchoredPosition.y);
		}
		else if (_groundIndex == 2 && _imgGroundLeft.anchoredPosition.x <= -307f)
		{
			_groundIndex = 0;
			_imgGroundRight.anchoredPosition = new Vector2(_imgGroundCenter.anchoredPosition.x + 614, _imgGroundCenter.anchoredPosition.y);
		}
	}

	private void Reset()
	{
		_showLoading = false;
		// The three tiles start side by side at x = -614, 0 and 614, all at y = -214.
		_imgGroundCenter.anchoredPosition = new Vector2(0, -(357f - 143f));
		_imgGroundLeft.anchoredPosition = new Vector2(-614, -(357f - 143f));
		_imgGroundRight.anchoredPosition = new Vector2(614, -(357f - 143f));
	}
	
	private void LoadCharacter(){
		var char_ui = Global.Instance.PrefabCache.GetCharacterUI(PrefData.CurrentCharacter, DataManager.instance.GetCharacter(PrefData.CurrentCharacter).CurrentSkinId);
		if (!char_ui)
		{
			Utilities.Log("Go = null!");
			return;
		}
		// Clearing first keeps the spawned character as child 0, which Hide reads.
		_character.ClearChilds();
		var c = char_ui.Spawn(_character, Vector3.zero);
		// A negative x scale mirrors the character horizontally.
		c.transform.localScale = new Vector3(-1, 1, 1);
		var anim = c.GetComponent<SkeletonGraphic>();
		anim.AnimationState.SetAnimation(0, "Run_00", true);
		
	}

	public void LoadingIn(Action action1 = null)
	{
		GameManager.Instance.IsUIBusy = true;
		ProCamera2DTransitionsFX.Instance.TransitionExit();

		gameObject.SetActive(true);

		LoadCharacter();
		StartCoroutine(OnLoadingIn(action1 ));
	}

	private IEnumerator OnLoadingIn(Action action1)
	{
		Reset();
		_showLoading = true;

		// The overlay fades out before the action runs, and the action runs before the wait, so
		// the caller's work happens under the moving screen.
		_imgBlackTop.DOFade(0, 0.3f).SetEase(Ease.Linear);
		action1?.Invoke();

		yield return new WaitForSeconds(1.6f);

		LoadingOut();
	}

	public void LoadingOut(){
		_imgBlackTop.DOFade(1, 0.3f).SetEase(Ease.Linear).OnComplete(()=>
		{
			Hide();
			ProCamera2DTransitionsFX.Instance.TransitionEnter();
		});
	}

	public void Hide()
	{
		GameManager.Instance.IsUIBusy = false;
		// Switches the character spawned by LoadCharacter back to an idle loop before the object
		// is turned off.
		var anim = _character.transform.GetChild(0).GetComponent<SkeletonGraphic>();
		anim.AnimationState.SetAnimation(0, "Idle_000", true);
		gameObject.SetActive(false);
	}
}
