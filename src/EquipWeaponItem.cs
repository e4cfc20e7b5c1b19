/*
 * Drives one sword card in the equip sword panel. Init fills in the name, maximum damage and
 * sprite from a WeaponInfor and wires the click. ShowSwordImage then records the card's slot,
 * tilts the sprite and paints the stars. While enabled, the card listens for the
 * sword-selection-change event, whose payload is the clicked card, and recolors its damage against
 * that card's sword. A click rewrites the stored pair of equipped sword IDs for the card's slot,
 * reloads DataManager's current swords and raises that same event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

/// <summary>
/// Item inside equip sword panel
/// </summary>
public class EquipWeaponItem : MonoBehaviour
{
    // ---------------------------
    // VARIABLES
    // ---------------------------
    #region Variables

    [SerializeField] private Image bg;
    [SerializeField] private Image[] starsLevel;
    [SerializeField] private TMP_Text name;
    [SerializeField] private TMP_Text damageText;
    [SerializeField] private Image imgSword;
    [SerializeField] private ButtonBase mainButton;

    [SerializeField] private Color smallerDamageColor;
    [SerializeField] private Color greaterDamageColor;

    [Header("Slot 1 or 2 ?")]
    [SerializeField] private int slot1SwordRotation = 110;
    [SerializeField] private int slot2SwordRotation = 70;

    public WeaponInfor swordInfo { get; private set; }
    public bool isSlot1 { get; private set; }

    #endregion

    private void OnEnable()
    {

        Sydelio.Common.EventDispatcher.AddListener(GameEvent.OnSwordSelectChange, OnWeaponSelectedChange);

    }

    private void OnDisable()
    {

        Sydelio.Common.EventDispatcher.RemoveListener(GameEvent.OnSwordSelectChange, OnWeaponSelectedChange);

    }

    private void OnWeaponSelectedChange(object weaponItem)
    {
        var item = weaponItem as EquipWeaponItem;
        UpdateSelectedState(item.swordInfo);
    }

    public void Init(WeaponInfor swordInfo)
    {
        gameObject.SetActive(true);
        this.swordInfo = swordInfo;

        // Name
        name.text = swordInfo.Name;

        // Damage
        damageText.text = swordInfo.GetDamageMax().ToString();

        mainButton.onClick.RemoveAllListeners();
        mainButton.onClick.AddListener(OnButtonSelectClicked);

        imgSword.sprite = Global.Instance.SpriteCache.GetSwordSprite(swordInfo.n_Id, swordInfo.CurrentSkinId);
        imgSword.SetNativeSize();
        imgSword.GetComponent<FitSizeTool>().OnFitSize();

    }

    public void SetInteractable(bool interactable)
    {
        mainButton.interactable = interactable;
    }

    public void ShowSwordImage(bool isSlot1)
    {
        // The slot flag is kept for DoSelectSword. The rotation is reset before Rotate because
        // Rotate adds to the current angle, so repeated calls would otherwise keep tilting the
        // sprite further.
        this.isSlot1 = isSlot1;

        // Reset rotation
        imgSword.transform.rotation = Quaternion.identity;

        // Rotate sword in germer
        imgSword.transform.Rotate(Vector3.forward, isSlot1 ? slot1SwordRotation : slot2SwordRotation);

        //Chinh muc sao
        ShowStarLevel(swordInfo.currentLevel);
    }

    private void ShowStarLevel(int currentLevel)
    {
        for (int i = 0; i < starsLevel.Length; i++)
        {
            // Star i uses material 0 when i <= currentLevel, so level 0 lights one star. With
            // level 2 and five stars, indices 0 to 2 get material 0 and indices 3 and 4 get
            // material 1.
            starsLevel[i].material = Global.Instance.PrefabCache.GetMaterialColor(i <= currentLevel ? 0 : 1);
        }
    }

    public void UpdateSelectedState(WeaponInfor selectedWeapon)
    {
        //Check if sword selected
        bool isSelected = selectedWeapon.n_Id == swordInfo.n_Id;
        // The selected sword shows white. Any other card shows smallerDamageColor when the
        // selected sword's maximum damage is at least its own, else greaterDamageColor. For
        // example, with 50 selected, a card with 40 gets smallerDamageColor and a card with 60
        // gets greaterDamageColor.
        damageText.color = isSelected ? Color.white : (selectedWeapon.GetDamageMax() >= swordInfo.GetDamageMax()) ? smallerDamageColor : greaterDamageColor;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private void OnButtonSelectClicked()
    {
        OnButtonSelectWeapon();
    }

    private void OnButtonSelectWeapon()
    {
        // Works on local copies and writes both IDs back afterward, because DoSelectSword may
        // change either slot.
        int currentSwordId1 = PrefData.CurrentSword1;
        int currentSwordId2 = PrefData.CurrentSword2;
        DoSelectSword(ref currentSwordId1, ref currentSwordId2);
        PrefData.CurrentSword1 = currentSwordId1;
        PrefData.CurrentSword2 = currentSwordId2;
        DataManager.instance.LoadCurrentSwords();

        // Raised last, once the new pair is stored, with this card as payload; enabled cards and
        // the panel listen for it.
        Sydelio.Common.EventDispatcher.Dispatch(GameEvent.OnSwordSelectChange, this);
    }

    private void DoSelectSword(ref int s1, ref int s2)
    {
        // Choosing a sword already in the other slot swaps the two slots instead of equipping it
        // twice. For example, clicking sword 7 in slot 1 with s1 = 3 and s2 = 7 gives s1 = 7 and
        // s2 = 3. Otherwise only the clicked slot takes the new ID.
        if (isSlot1)
        {
            if (swordInfo.n_Id == s2)
            {
                Utilities.Swap(ref s1, ref s2);
            }
            else
            {
                s1 = swordInfo.n_Id;
            }
        }
        else
        {
            if (swordInfo.n_Id == s1)
            {
                Utilities.Swap(ref s1, ref s2);
            }
            else
            {
                s2 = swordInfo.n_Id;
            }
        }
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

    private void setHighlightCharCard(Color color, bool state)
    {
        bg.color = color;
        imgSword.color = color;
        for (int i = 0; i < starsLevel.Length; i++)
        {
            var mat = Instantiate(starsLevel[i].material);
            mat.SetFloat("_EffectAmount", i <= swordInfo.currentLevel ? 0 : 1);
            starsLevel[i].material = mat;
        }
    }
}
