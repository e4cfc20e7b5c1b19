/*
 * Currency display for one of three spell counters chosen by spellType, which selects both the
 * PrefData value and the event key. ReloadSpells switches the type at runtime and dispatches the
 * current count so listeners refresh.
 */
using Sydelio.Common;

using UnityEngine;

public class SpellInfo : CurrencyInfo {
	
	public enum SpellType {
		Sword,
		Hero,
		Pet
	}
	[SerializeField] SpellType spellType;

	protected override int CurrentValue {
		get {
			switch(spellType) {
				case SpellType.Sword:
					return PrefData.CurrentSpellsSword;
				case SpellType.Hero:
					return PrefData.CurrentSpellsHero;
				case SpellType.Pet:
					return PrefData.CurrentSpellsPet;
				default:
					return 0;
			}
		}
	}

	protected override void SetUpKeyEvent() {
		switch(spellType) {
			case SpellType.Sword:
				KeyEvent = (int)KeyValue.SpellSword;
				break;
			case SpellType.Hero:
				KeyEvent = (int)KeyValue.SpellHero;
				break;
			case SpellType.Pet:
				KeyEvent = (int)KeyValue.SpellPet;
				break;
			default:
				// -1 is reached only for a value outside the three enum members.
				KeyEvent = -1;
				break;
		}
	}

	public void ReloadSpells(SpellType type) {
		// RemoveEvent runs while KeyEvent still holds the old key, and ListenEvent runs after
		// SetUpKeyEvent has set the new one.
		RemoveEvent();
		spellType = type;
		SetUpKeyEvent();
		ListenEvent();

		// Sends the new type's current count with its key, so the display updates without waiting
		// for a change.
		if(spellType == SpellType.Sword) {
			EventDispatcher.Dispatch((int)KeyValue.SpellSword, PrefData.CurrentSpellsSword, false);
		} else if(spellType == SpellType.Hero) {
			EventDispatcher.Dispatch((int)KeyValue.SpellHero, PrefData.CurrentSpellsHero, false);
		} else if(spellType == SpellType.Pet) {
			EventDispatcher.Dispatch((int)KeyValue.SpellPet, PrefData.CurrentSpellsPet, false);
		}
	}
	
	/// <summary>
	/// The click target is chosen once here from the type at Start; ReloadSpells does not change
	/// it.
	/// </summary>
	private void Start() {
		var button = GetComponent<ButtonBase>();
		if(spellType == SpellType.Sword) {
			button.onClick.AddListener(() => Menu.Instance.ShowMaterialBagPanel(InventoryPageType.Sword));
		} else if(spellType == SpellType.Hero) {
			button.onClick.AddListener(() => Menu.Instance.ShowMaterialBagPanel(InventoryPageType.Hero));
		} else if(spellType == SpellType.Pet) {
			button.onClick.AddListener(() => Menu.Instance.ShowMaterialBagPanel(InventoryPageType.Pet));
		}
	}
}
