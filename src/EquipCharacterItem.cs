/*
 * A character card in the selection list. Init fills the name, damage, model and stars and wires
 * the button. Clicking stores the character's ID in PrefData.CurrentCharacter and broadcasts
 * CHARACTER_SELECTED with the card itself as payload. While enabled, every card listens for that
 * event and recolours its damage text against the selected character's damage.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Sydelio;
using Sydelio.Common;

/// <summary>
/// Equip character item.
/// </summary>
public class EquipCharacterItem : MonoBehaviour
{
    [SerializeField]
    Image bg;
    /// <summary>
    /// The main button.
    /// </summary>
    [SerializeField]
    ButtonBase mainButton;
    /// <summary>
    /// The stars.
    /// </summary>
    [SerializeField]
    Image[] starsLevel;
    [SerializeField]
    TMP_Text name;
    [SerializeField]
    TMP_Text damageText;
    /// <summary>
    /// The image transform.
    /// </summary>
    [SerializeField]
    Transform characterParent;
    [SerializeField]
    Color smallerDamageColor;
    [SerializeField]
    Color greaterDamageColor;
    /// <summary>
    /// Gets the character info.
    /// </summary>
    /// <value>The character info.</value>
    public CharacterInfor characterInfo { get; private set; }

    void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so disabled cards don't react to
        // selections.
        EventDispatcher.AddListener(Events.CHARACTER_SELECTED, OnCharacterSelectedChange);
    }

    void OnDisable()
    {
        EventDispatcher.RemoveListener(Events.CHARACTER_SELECTED, OnCharacterSelectedChange);
    }

    void OnCharacterSelectedChange(object characterItem)
    {
        // The event payload is expected to be an EquipCharacterItem, as OnButtonSelectClicked
        // dispatches.
        var selectedItem = characterItem as EquipCharacterItem;
        UpdateSelectedState(selectedItem.characterInfo);
    }

    public void Init(CharacterInfor characterInfo)
    {
        // A null info leaves the card untouched: it is neither activated nor filled.
        if (characterInfo == null)
        {
            return;
        }
        gameObject.SetActive(true);
        this.characterInfo = characterInfo;
        name.text = characterInfo.Name;
        damageText.text = characterInfo.CurrentLevelInfor.Dmg.ToString();
        // Clearing first keeps repeated Init calls on the same card from stacking click handlers.
        mainButton.onClick.RemoveAllListeners();
        mainButton.onClick.AddListener(OnButtonSelectClicked);
        Global.Instance.PrefabCache.UpdateCharacterUI(characterParent, characterInfo.ID, characterInfo.CurrentSkinId);
        ShowStarLevel(characterInfo.currentLevel);
    }

    public void SetInteractable(bool interactable)
    {
        mainButton.interactable = interactable;
    }

    public void ShowStarLevel(int currentLevel)
    {
        for (int i = 0; i < starsLevel.Length; i++)
        {
            // Star i gets material 0 when i <= currentLevel, so the test is inclusive: with
            // currentLevel 2 and five stars, stars 0 to 2 get material 0 and stars 3 and 4 get
            // material 1.
            starsLevel[i].material = Global.Instance.PrefabCache.GetMaterialColor(i <= currentLevel ? 0 : 1);
        }
    }
    /// <summary>
    /// Updates the selected state.
    /// </summary>
    public void UpdateSelectedState(CharacterInfor selectedCharacter)
    {
        bool isSelected = selectedCharacter.ID == characterInfo.ID;
        // The selected card is white. Otherwise, if the selected character's damage is greater
        // than or equal to this card's, smallerDamageColor is used, else greaterDamageColor. For
        // example, a selected 120 against this card's 100 gives smallerDamageColor, and against
        // 150 gives greaterDamageColor.
        damageText.color = isSelected ? Color.white : selectedCharacter.CurrentLevelInfor.Dmg >= characterInfo.CurrentLevelInfor.Dmg ? smallerDamageColor : greaterDamageColor;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Raises the button select clicked event.
    /// </summary>
    void OnButtonSelectClicked()
    {
        PrefData.CurrentCharacter = characterInfo.ID;
        EventDispatcher.Dispatch(Events.CHARACTER_SELECTED, this);
    }

    public void SetHighlightCharCard(bool state)
    {
        if (state)
        {
            setHighlightCharCard(Color.white, state);
        }
        else
        {
            setHighlightCharCard(Color.gray, state);
        }
    }

    void setHighlightCharCard(Color color, bool state)
    {
        bg.color = color;
        characterParent.GetComponentInChildren<Spine.Unity.SkeletonGraphic>().color = color;

        for (int i = 0; i < starsLevel.Length; i++)
        {
            // Each star gets its own copy of its material, so setting _EffectAmount changes only
            // this image. The value follows the same inclusive rule as ShowStarLevel.
            Material newMat = Instantiate(starsLevel[i].material);
            newMat.SetFloat("_EffectAmount", i <= characterInfo.currentLevel ? 0 : 1);
            starsLevel[i].material = newMat;
        }
    }
}
