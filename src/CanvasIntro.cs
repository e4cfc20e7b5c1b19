/*
 * Fades in the images one after another, then either starts the tutorial game mode or marks the
 * tutorial as played, and destroys this object 0.1 s later. Awake makes every image fully
 * transparent. Update counts down a timer, and each time it expires the next image fades in and
 * the timer restarts. Once the index passes the last image, showImageDone stops further updates. A
 * separate click cooldown turns clicking back on after a mouse press turned it off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CanvasIntro : MonoBehaviour
{
	[SerializeField] private Image[] images;
	[SerializeField] private float _clickDelayTime = 3f;
	[SerializeField] private float _AppearingImageTime = 5f;
	[SerializeField] private float _imageAnimationTime = 0.2f;
	[SerializeField] private bool _canClick = true;

	private int _currentStep = 0;
	private float _clickCoolDownTimer;
	private float _showImageCoolDownTimer;

	private bool showImageDone = false;

	private void Awake()
	{
		foreach (var image in images)
		{
			image.DOFade(0, 0);
		}
	}

	private void Start()
	{
		_clickCoolDownTimer = _clickDelayTime;
		// This replaces the serialized value, so each image after the first appears 2 s after the
		// previous one. The timer starts at 0, so the first image fades in on the first frame.
		_AppearingImageTime = 2f;
		showImageDone = false;
	}

	private void Update()
	{
		if(showImageDone)
		{
			return;
		}
		
		_showImageCoolDownTimer -= Time.deltaTime;
		if (_showImageCoolDownTimer <= 0)
		{
			ShowImages(_currentStep);
		}

		if (_canClick)
		{
			return;
		}
		
		_clickCoolDownTimer -= Time.deltaTime;
		if (_clickCoolDownTimer <= 0)
		{
			_canClick = true;
			_clickCoolDownTimer = _clickDelayTime;
		}
	}

	private void OnMouseDown()
	{
		if(!_canClick) return;
		_canClick = false;
	}

	private void ResetImageTime()
	{
		_showImageCoolDownTimer = _AppearingImageTime;
	}

	private void ShowImages(int index)
	{
		if (index >= images.Length)
		{
			showImageDone = true;
			if (!PrefData.PlayedTutorial)
			{
				GotoTutorial();
			}
			else
			{
				GotoHomeScene();
			}
			return;
		}
		ResetImageTime();
		images[index].DOFade(1, _imageAnimationTime);
		_currentStep++;
	}

	private void GotoTutorial()
	{
		Global.Instance.GoGameScene(GameMode.Tutorial);
		Destroy(gameObject, 0.1f);
	}

	private void GotoHomeScene()
	{
		PrefData.PlayedTutorial = true;
		Destroy(gameObject, 0.1f);
	}
}
