/*
 * Shows the in-game collected count with an icon. In normal and special modes it shows the plain
 * value. In mini mode it shows "value/target", where the target comes from the current season and
 * depends on which mini mode is selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IngameCollectUI : MonoBehaviour
{
	[SerializeField] private Image _imgIcon;
	[SerializeField] private Text _txtValue;
	[SerializeField] private Sprite _b1Icon;
	[SerializeField] private Sprite _b2Icon;
	[SerializeField] private Sprite _b3Icon;
	
	private int _currentTarget;

	public void OnEnable()
	{
		UpdateTargetNo();
	}

	/// <summary>
	/// Icon choice is paired with the targets in UpdateTargetNo: DEFEND uses _b1Icon, MATRIX uses
	/// _b2Icon and JUMPQUEST uses _b3Icon. Other modes leave the icon as it was.
	/// </summary>
	public void SetupUI(GameMode mode, MiniModeType minimodeType = MiniModeType.DEFEND)
	{
		switch (mode)
		{
			case GameMode.NormalMode:
				_imgIcon.sprite = Global.Instance.SpriteCache.GetCommonSprite("icon_coin");
				_imgIcon.rectTransform.sizeDelta = new Vector2(53, 53);
				break;
			case GameMode.MiniMode:
				switch (minimodeType)
				{
					case MiniModeType.DEFEND:
						_imgIcon.SetImage(_b1Icon);
						break;
					case MiniModeType.JUMPQUEST:
						_imgIcon.SetImage(_b3Icon);
						break;
					case MiniModeType.MATRIX:
						_imgIcon.SetImage(_b2Icon);
						break;
				}
				break;
		}
	}

	public void SetValue(int value)
	{
		// Branches on GameManager's current mode rather than the mode given to SetupUI.
		switch (GameManager.Instance.gameMode)
		{
			case GameMode.NormalMode:
			case GameMode.SpecialMode:
				_txtValue.text = value.ToString();
				break;
			case GameMode.MiniMode:
				// The target is refreshed on every update, so a value of 3 with a season target of
				// 10 shows "3/10".
				UpdateTargetNo();
				_txtValue.text = $"{value}/{_currentTarget}";
				break;
		}
	}

	private void UpdateTargetNo()
	{
		if (GameManager.Instance.gameMode == GameMode.MiniMode)
		{
			// The mini mode is read from the menu's minimode panel, and any type other than the
			// three listed throws.
			switch (Menu.Instance.MinimodePanel.currentMode)
			{
				case MiniModeType.DEFEND:
					_currentTarget = DataManager.instance.CurrentSeason.Target1No;
					break;
				case MiniModeType.MATRIX:
					_currentTarget = DataManager.instance.CurrentSeason.Target2No;
					break;
				case MiniModeType.JUMPQUEST:
					_currentTarget = DataManager.instance.CurrentSeason.Target3No;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		else
		{
			_currentTarget = 0;
		}
	}
}
