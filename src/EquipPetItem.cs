/*
 * Fills one pet card in the equip pet panel from a PetInfor, setting its name, the pet model under
 * petParent and its star materials. While enabled, the card listens for the pet-selection-change
 * event and passes the payload to UpdateSelectedState. A click stores this pet as the current one
 * and dispatches PET_SELECTED with the card itself as payload. Init must run before a click or a
 * selection event, since both read petInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

/// <summary>
/// Item inside equip pet panel
/// </summary>
public class EquipPetItem : MonoBehaviour
{
    // ---------------------------
    // VARIABLES
    // ---------------------------
    #region Variables

    [SerializeField] private Image bg;
    [SerializeField] private ButtonBase mainButton;
    [SerializeField] private Image[] starsLevel;
    [SerializeField] private TMP_Text name;
    [SerializeField] Transform petParent;

    [SerializeField] private Color smallerDamageColor;
    [SerializeField] private Color greaterDamageColor;

    public PetInfor petInfo { get; private set; }

    #endregion

    private void OnEnable()
    {

        Sydelio.Common.EventDispatcher.AddListener(GameEvent.OnPetSelectChange, OnPetSelectedChange);

    }

    private void OnDisable()
    {
        Sydelio.Common.EventDispatcher.RemoveListener(GameEvent.OnPetSelectChange, OnPetSelectedChange);
    }

    private void OnPetSelectedChange(object characterItem)
    {
        var item = characterItem as PetInfor;
        UpdateSelectedState(item);
    }

    public void Init(PetInfor petInfo)
    {
        // A null pet returns before anything changes, so the card keeps its earlier state and
        // visibility.
        if (petInfo == null) return;

        gameObject.SetActive(true);
        this.petInfo = petInfo;

        // Name
        name.text = petInfo.Name;
        // Listeners are cleared first so that re-initializing the card does not stack click
        // handlers.
        mainButton.onClick.RemoveAllListeners();
        mainButton.onClick.AddListener(OnButtonSelectClicked);

        //Get Skin Id
        Global.Instance.PrefabCache.UpdatePetUI(petParent, petInfo.ID, petInfo.MaxSkinReach.ID);

        //Chinh muc sao
        ShowStarLevel(petInfo.currentLevel);


    }

    public void SetInteractable(bool interactable)
    {
        mainButton.interactable = interactable;
    }

    public void ShowStarLevel(int currentLevel)
    {
        for (int i = 0; i < starsLevel.Length; i++)
        {
            // Each star gets its own material copy, so setting _EffectAmount on one star does not
            // change other images sharing the source material. With currentLevel 1, stars 0 and 1
            // get 0 and star 2 gets 1.
            var mat = Instantiate(starsLevel[i].material);
            mat.SetFloat("_EffectAmount", i <= currentLevel ? 0 : 1);
            starsLevel[i].material = mat;
        }
    }

    public void UpdateSelectedState(PetInfor selectedPet)
    {
        bool isSelected = selectedPet.ID == petInfo.ID;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private void OnButtonSelectClicked()
    {
        // Saves the equipped pet before dispatching, so listeners of PET_SELECTED read the new
        // ID.
        PrefData.CurrentPetID = petInfo.ID;
        DataManager.instance.SetSkinWasEquiped(petInfo.ID);
        Sydelio.Common.EventDispatcher.Dispatch(Events.PET_SELECTED, this);

    }
}
