/*
 * Collects the materials the player moves into the extraction slot and turns them into spells of
 * the selected kind: sword, hero or pet. Quantities are kept per material id, and the on-screen
 * copies are kept per MaterialInfor. Every add, removal or tab change recomputes the spell yield,
 * the coin cost and the refund. OnExtract requires at least 10 units and enough coins, then
 * charges the cost, pays a random refund, grants the spells, lowers the owned amounts, raises
 * OnExtractMaterial so bag items refresh, shows the result panel and empties the slot. Clicking a
 * copy sends its quantity back to MaterialShowUpPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Sydelio.Common;
using DG.Tweening;
using TMPro;

public class MaterialLeftExtractPanel : MonoBehaviour
{

    [SerializeField]
    private InventoryPageType spellsType;
    [SerializeField]
    private MaterialShowUpPanel materialShowUp;

    [SerializeField]
    private ButtonBase[] tabs;

    [SerializeField]
    private SpellInfo spellInfor;

    [Header("Particle")]
    [SerializeField]
    private ParticleSystem parExtract;
    [SerializeField]
    private RectTransform spellUI;

    [Header("Detail Spells")]
    [SerializeField]
    private Sprite borderExtract;
    [SerializeField]
    private Image iconSpells;
    [SerializeField]
    private Image iconSpellsCurrency;
    [SerializeField]
    private RectTransform materialContainer;

    [Header("Buttons")]
    [SerializeField]
    private ButtonBase btnAutoFill;
    [SerializeField]
    private ButtonBase btnExtract;

    /// <summary>
    /// Clones shown in the slot, keyed by the material object. Each is removed together with its
    /// matching quantity entry.
    /// </summary>
    private Dictionary<MaterialInfor, ButtonBase> dicBtnMaterial;
    /// <summary>
    /// Total quantity placed in the slot for each material id.
    /// </summary>
    private Dictionary<string, int> dicQuantityMaterials;
    [SerializeField]
    private TextMeshProUGUI tExtractCost;

    [Header("Refund Panel")]
    [SerializeField]
    private RectTransform refundPanel;
    [SerializeField]
    private RectTransform coinRefundRect;
    [SerializeField]
    private RectTransform spellsRect;
    [SerializeField]
    private ButtonBase btnSuccessOK;
    [SerializeField]
    private ButtonBase btnDesc;


    /// <summary>
    /// Spell yield after the random spread, coin cost of the extraction, and random coin refund,
    /// all set by CaculateRefundAndCostExtract.
    /// </summary>
    private float redemSpells;
    private float coinRedem;
    private float costRefund;

    /// <summary>
    /// Spells gained per unit of material for ranks P, S, A and B, plus coins charged per spell.
    /// The w row is used for Sword, c for Hero and p for Pet, as chosen in
    /// CaculateRefundAndCostExtract.
    /// </summary>
    int wP = 30, wS = 25, wA = 15, wB = 10, wCost = 6;
    int cP = 20, cS = 15, cA = 12, cB = 6, cCost = 9;
    int pP = 15, pS = 12, pA = 8, pB = 5, pCost = 12;

    private void Awake()
    {
        // The dictionaries are created before the first tab click below, because ShowTab
        // recalculates over them.
        dicBtnMaterial = new Dictionary<MaterialInfor, ButtonBase>();
        dicQuantityMaterials = new Dictionary<string, int>();

        btnAutoFill.onClick.AddListener(OnAutoFill);
        btnExtract.onClick.AddListener(OnExtract);

        tabs[0].onClick.AddListener(() => ShowTab(InventoryPageType.Sword));
        tabs[1].onClick.AddListener(() => ShowTab(InventoryPageType.Hero));
        tabs[2].onClick.AddListener(() => ShowTab(InventoryPageType.Pet));
        // Starts on the Sword tab.
        tabs[0].onClick.Invoke();

        //Show description
        btnDesc.onClick.AddListener(() =>
        {
            var board = btnDesc.transform.Find("Board").gameObject;
            board.SetActive(!board.activeInHierarchy);
            board.GetComponent<ScrollImageComponent>().DoScroll(0.15f);
        });
    }

    public void ShowTab(InventoryPageType type)
    {
        spellsType = type;
        for (int kI = 0; kI < tabs.Length; kI++)
        {
            // The highlighted tab is the one whose array index equals the enum's integer value, so
            // the tabs array must follow the InventoryPageType order.
            if(kI == (int)type)
            {
                tabs[kI].transform.Find("Icon").gameObject.SetActive(true);
                tabs[kI].GetComponent<Image>().color = Color.white;

                string key = spellsType == InventoryPageType.Sword ? "spell_sword" : spellsType == InventoryPageType.Hero ? "spell_hero" : "spell_pet";
                iconSpells.sprite = Global.Instance.SpriteCache.GetCommonSprite(key);
                iconSpellsCurrency.sprite = iconSpells.sprite;
            }
            else
            {
                tabs[kI].transform.Find("Icon").gameObject.SetActive(false);
                tabs[kI].GetComponent<Image>().color = Color.gray;
            }
        }
        // Enum.Parse needs a SpellInfo.SpellType member with the same name as the page type, and
        // throws otherwise.
        var enumSpell = (SpellInfo.SpellType)Enum.Parse(typeof(SpellInfo.SpellType), type.ToString());
        spellInfor.ReloadSpells(enumSpell);
        CaculateRefundAndCostExtract();
    }

    public void ReloadAll()
    {
        if(dicQuantityMaterials != null && dicQuantityMaterials.Count > 0)
        {
            dicQuantityMaterials.Clear();
        }
        if(dicBtnMaterial != null && dicBtnMaterial.Count > 0)
        {
            foreach (var item in dicBtnMaterial)
            {
                // Destroys the clones shown in the slot.
                Destroy(item.Value.gameObject);
            }
            dicBtnMaterial.Clear();
        }
        redemSpells = 0f;
        coinRedem = 0f;
        costRefund = 0f;
        tExtractCost.text = "0";
    }

    public void AddMaterial(MaterialBagItem item, int quantity)
    {
        // A material already in the slot only gets its count raised and its clone re-initialised
        // with the new total.
        if (dicQuantityMaterials.ContainsKey(item.data.Id))
        {
            dicQuantityMaterials[item.data.Id] += quantity;
            var material = dicBtnMaterial[item.data].GetComponent<MaterialBagItem>();
            material.Init(item.data,dicQuantityMaterials[item.data.Id]);
            CaculateRefundAndCostExtract();
            return;
        }

        dicQuantityMaterials.Add(item.data.Id, quantity);      
        // A new material gets a clone of the bag item, restyled with the extract border and with
        // its type label hidden.
        var extract = Instantiate(item.gameObject);
        extract.GetComponent<Image>().sprite = borderExtract;
        extract.transform.Find("Type").gameObject.SetActive(false);

        var extractButton = extract.GetComponent<ButtonBase>();
        extractButton.onClick.RemoveAllListeners();
        extractButton.transform.SetParent(materialContainer);
        extractButton.transform.localScale = Vector3.one;
        extractButton.GetComponent<RectTransform>().localPosition = Vector3.zero;
        var bagItem = extractButton.GetComponent<MaterialBagItem>();
        // This is set before the clone's Start runs, so the clone neither subscribes to
        // OnExtractMaterial nor dispatches OnMaterialExtract on click.
        bagItem.allowAutoUpdate = false;
        bagItem.Init(item.data, quantity);
        // Clicking the clone sends the material back to the list.
        extractButton.onClick.AddListener(() => RelocateToHomeMaterial(bagItem, item.data));
        dicBtnMaterial.Add(item.data, extractButton);

        CaculateRefundAndCostExtract();
    }

    private void RelocateToHomeMaterial(MaterialBagItem item,MaterialInfor data)
    {
        dicBtnMaterial.Remove(data);
        // The quantity is read and handed back before its entry is removed.
        materialShowUp.RelocateItem(item.data.Id, dicQuantityMaterials[item.data.Id]);
        dicQuantityMaterials.Remove(data.Id);
        Destroy(item.gameObject);
        CaculateRefundAndCostExtract();
    }

    private void OnAutoFill()
    {
        materialShowUp.OnAutoFill();
    }

    private void OnExtract()
    {
        int totalMaterial = 0;
        foreach (var item in dicQuantityMaterials)
        {
            totalMaterial += item.Value;
        }
        // The minimum applies to the sum over all materials in the slot, so 6 units of one
        // material plus 4 of another passes.
        if (totalMaterial < 10)
        {
            NotificationText.Instance.Show("You need at least of 10 units to extract", NotificationText.NoticeType.Error);
            return;
        }
        // The check uses the unrounded cost, while the charge below truncates it to an int.
        if(PrefData.CurrentCoin < coinRedem)
        {
            NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH COINS!", NotificationText.NoticeType.Error);
            return;
        }
        PrefData.UpdateCoin(-(int)coinRedem, SMScene.MaterialBag);
        // The cost is charged and the refund paid as two separate coin updates.
        PrefData.UpdateCoin((int)costRefund, SMScene.MaterialBag);
        // Spells are added without dispatch. The spell change event is raised by
        // UpdateSpellInfoText once the particle reaches the spell UI.
        GetSpellResult((int)redemSpells, false);

        //Show refund panel
        ShowRefundPanel((int)costRefund, spellsType, (int)redemSpells);

        //remove material item used after extract
        var keys = dicQuantityMaterials.Keys.ToList();
        // The Keys and Values of one dictionary enumerate in matching order, so index kI pairs
        // each id with its quantity.
        var values = dicQuantityMaterials.Values.ToList();
        for (int kI = 0; kI < keys.Count; kI++)
        {
            DataManager.instance.OwnedMaterials.DecreaseAmount(keys[kI], values[kI], SMScene.MaterialBag);
        }
        // Lets every subscribed MaterialBagItem reread its owned count.
        EventDispatcher.Dispatch((int)Const.Event.OnExtractMaterial);
        var buttons = dicBtnMaterial.Values.ToList();
        for (int kI = 0; kI < buttons.Count; kI++)
        {
            Destroy(buttons[kI].gameObject);
        }
        dicQuantityMaterials.Clear();
        dicBtnMaterial.Clear();

        // The dictionaries are already empty here, so this only zeroes the totals and the cost
        // label.
        ReloadAll();
    }

    private void ShowRefundPanel(int coin, InventoryPageType spellsType, int numberSpell)
    {
        refundPanel.gameObject.SetActive(true);
        // The coin row and the spell row are shown only when their amount is positive.
        coinRefundRect.gameObject.SetActive(coin > 0);
        coinRefundRect.GetComponentInChildren<TextMeshProUGUI>(true).text = coin.ToKFormat();
        spellsRect.gameObject.SetActive(numberSpell > 0);
        spellsRect.GetComponentInChildren<TextMeshProUGUI>(true).text = numberSpell.ToString();
        string key = spellsType == InventoryPageType.Sword ? "spell_sword" : spellsType == InventoryPageType.Hero ? "spell_hero" : "spell_pet";
        spellsRect.Find("Icon").GetComponent<Image>().sprite = Global.Instance.SpriteCache.GetCommonSprite(key);
        parExtract.gameObject.SetActive(true);
        parExtract.transform.position = spellsRect.transform.position;
        // Old listeners are cleared so that each OK press acts only for the latest extraction.
        btnSuccessOK.onClick.RemoveAllListeners();
        btnSuccessOK.onClick.AddListener(() =>
        {
            TranslateSpellReceive(numberSpell);
            refundPanel.gameObject.SetActive(false);
        });
    }

    private void TranslateSpellReceive(int value)
    {
        // The particle flies to the spell UI in 0.8 s, and only then is it hidden and the change
        // event sent.
        parExtract.transform.DOMove(spellUI.transform.position, 0.8f).OnComplete(() =>
        {
            parExtract.gameObject.SetActive(false);
            UpdateSpellInfoText(value);
        });
    }

    /// <summary>
    /// Adds the value to the spell balance that matches the current tab.
    /// </summary>
    private void GetSpellResult(int value, bool dispatch)
    {
        switch(spellsType)
        {
            case InventoryPageType.Hero:
                {
                    PrefData.UpdateSpellsHero(value, SMScene.MaterialBag, dispatch);
                    break;
                }
            case InventoryPageType.Sword:
                {
                    PrefData.UpdateSpellsSword(value, SMScene.MaterialBag, dispatch);
                    break;
                }
            case InventoryPageType.Pet:
                {
                    PrefData.UpdateSpellsPet(value, SMScene.MaterialBag, dispatch);
                    break;
                }
        }
    }

    private void UpdateSpellInfoText(int valueChanged)
    {
        switch (spellsType)
        {
            case InventoryPageType.Hero:
                {
                    EventDispatcher.Dispatch((int)Const.Event.OnHeroSpellsChange, valueChanged);
                    break;
                }
            case InventoryPageType.Sword:
                {
                    EventDispatcher.Dispatch((int)Const.Event.OnSewordSpellsChange, valueChanged);
                    break;
                }
            case InventoryPageType.Pet:
                {
                    EventDispatcher.Dispatch((int)Const.Event.OnPetSpellsChange, valueChanged);
                    break;
                }
        }
    }

    /// <summary>
    /// The yield is the sum of quantity times the factor for each material's rank on the current
    /// tab. The coin cost is that sum times the tab's coins per spell, taken before the yield is
    /// randomised. Example on Sword with 10 P units: 10 × 30 = 300 spells and 300 × 6 = 1800 coins;
    /// the yield is then drawn between 285 and 333, and the refund between 0 and 90 coins.
    /// </summary>
    private void CaculateRefundAndCostExtract()
    {
        redemSpells = 0f;
        foreach (var item in dicBtnMaterial)
        {
            MaterialType type = item.Key.MatType;
            // A rank other than P, S, A or B keeps factor 0 and adds nothing.
            int factor = 0;
            switch (type)
            {
                case MaterialType.P:
                    factor = spellsType == InventoryPageType.Sword ? wP : spellsType == InventoryPageType.Hero ? cP : pP;
                    break;
                case MaterialType.S:
                    factor = spellsType == InventoryPageType.Sword ? wS : spellsType == InventoryPageType.Hero ? cS : pS;
                    break;
                case MaterialType.A:
                    factor = spellsType == InventoryPageType.Sword ? wA : spellsType == InventoryPageType.Hero ? cA : pA;
                    break;
                case MaterialType.B:
                    factor = spellsType == InventoryPageType.Sword ? wB : spellsType == InventoryPageType.Hero ? cB : pB;
                    break;
            }
            redemSpells += dicQuantityMaterials[item.Key.Id] * factor;
        }
        coinRedem = redemSpells * (spellsType == InventoryPageType.Sword ? wCost : spellsType == InventoryPageType.Hero ? cCost : pCost);

        // The yield ranges from 95% to 111% of the base value and is truncated to an int where it
        // is used.
        redemSpells = UnityEngine.Random.Range(redemSpells * 0.95f, redemSpells * 1.11f);
        tExtractCost.text = ((int)coinRedem).ToString();
        // The refund is a fresh random value of up to 5% of the cost on every recalculation.
        costRefund = UnityEngine.Random.Range(0f, coinRedem * 0.05f);
    }
}
