/*
 * Equips two swords on a Spine skeleton at runtime and lets the caller show one at a time.
 * SetUpWeapon looks up two WeaponEquipAsset entries by id, plus a bonus asset when either id is
 * 22, and Equip turns each asset's hooks into attachments in a fresh Equips skin, cloning template
 * attachments with sword sprites through GenerateAttachmentFromEquipAsset. OptimizeSkin then
 * repacks the default and Equips skins into one runtime atlas and material. SetUpWeapon must run
 * before ShowSlot1 or ShowSlot2, since the slots they color are found only during Equip.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Spine;

using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class WeaponAttachmentController : MonoBehaviour, IHasSkeletonDataAsset {

    //spine animation
    [Header("Equip System")]
    public SkeletonAnimation skeletonAnimation;

    public SkeletonDataAsset skeletonDataAsset;

    public Material sourceMaterial;

    [SpineSkin]
    public string templateSkinName;

    /// <summary>
    /// Replaced by a new skin on each SetUpWeapon call and filled by AddAllAttachment and Equip.
    /// </summary>
    private Skin equipsSkin;
    private Skin collectedSkin;

    //result of optimization
    public Material runtimeMaterial;

    /// <summary>
    /// Both this and runtimeMaterial are written by GetRepackedSkin in OptimizeSkin.
    /// </summary>
    public Texture2D runtimeAtlas;

    public WeaponEquipAsset asset;
    public WeaponEquipAsset asset2;
    public WeaponEquipAsset assetBonus;

    public bool applyPMA = true;

    /// <summary>
    /// Keyed by asset only, so after the first clone the slot index and template name passed for
    /// that asset no longer change the result.
    /// </summary>
    public Dictionary<WeaponEquipAsset, Attachment> cachedAttachments = new Dictionary<WeaponEquipAsset, Attachment>();

    SkeletonDataAsset IHasSkeletonDataAsset.SkeletonDataAsset
    {
        get { return skeletonDataAsset; }
    }

    /// <summary>
    /// _slot1 and _slot2 end up as the slot of the last hook of asset and asset2 respectively.
    /// </summary>
    private Slot _slot1;
    private Slot _slot2;

    private Slot _slotR1;
    private Slot _slotR2;

    private Slot _slotL1;
    private Slot _slotL2;

    /// <summary>
    /// These flags choose which side sword slots ShowSlot1 and ShowSlot2 make visible;
    /// UpdateSlotInfo resets them before each Equip.
    /// </summary>
    private bool _usingSlotL1 = false;
    private bool _usingSlotL2 = false;

    private bool _usingSlotR1 = false;
    private bool _usingSlotR2 = false;

    void Start()
    {
    }

    private void AddAllAttachment()
    {
        var templateSkin = skeletonAnimation.Skeleton.Data.FindSkin(templateSkinName);
        // The template's attachments are copied in only if a skin with that name exists.
        if (templateSkin != null)
            SkinUtilities.Append(equipsSkin, templateSkin);
        skeletonAnimation.Skeleton.Skin = equipsSkin;
        RefreshSkeletonAttachments();
    }

    public void SetUpWeapon(int slot1Id, int slot2Id)
    {
        equipsSkin = new Skin("Equips");
        AddAllAttachment();

        var weaponData = DataManager.instance.WeaponEquipAssetData;
        // Ids are stored as strings, so the int ids are converted before comparing; Array.Find
        // gives null when nothing matches.
        asset = Array.Find(weaponData, w => w.Id == slot1Id.ToString());
        asset2 = Array.Find(weaponData, w => w.Id == slot2Id.ToString());
        // Weapon 22 in either slot brings in the asset with id 22B, attached later to
        // Sword_R_Bonus.
        if (slot2Id == 22 || slot1Id == 22)
            assetBonus = Array.Find(weaponData, w => w.Id == "22B");
        else
            assetBonus = null;
        Equip(asset, asset2);
        ShowSlot1();
    }

    public void ShowSlot1()
    {
        // hide slot2
        _slotR1.SetColor(_usingSlotR1 ? Color.white : Color.clear);
        _slotR2.SetColor(_usingSlotR2 ? Color.white : Color.clear);

        _slotL1.SetColor(_usingSlotL1 ? Color.white : Color.clear);
        _slotL2.SetColor(_usingSlotL2 ? Color.white : Color.clear);

        // A clear color hides a slot by zero alpha; here the sword of asset is shown and that of
        // asset2 hidden.
        _slot1.SetColor(Color.white);
        _slot2.SetColor(Color.clear);
    }

    public void ShowSlot2()
    {
        // hide slot1
        _slotR1.SetColor(_usingSlotR1 ? Color.white : Color.clear);
        _slotR2.SetColor(_usingSlotR2 ? Color.white : Color.clear);

        _slotL1.SetColor(_usingSlotL1 ? Color.white : Color.clear);
        _slotL2.SetColor(_usingSlotL2 ? Color.white : Color.clear);

        _slot2.SetColor(Color.white);
        _slot1.SetColor(Color.clear);
    }

    private void UpdateSlotInfo()
    {
        _slotL1 = skeletonAnimation.skeleton.FindSlot("Sword_L_1");
        _slotL2 = skeletonAnimation.skeleton.FindSlot("Sword_L_2");

        _slotR1 = skeletonAnimation.skeleton.FindSlot("Sword_R_1");
        _slotR2 = skeletonAnimation.skeleton.FindSlot("Sword_R_2");

        // Sword_R_1 starts in use and the others off; Equip turns on the rest from the hooks it
        // places.
        _usingSlotR1 = true;
        _usingSlotR2 = false;

        _usingSlotL1 = false;
        _usingSlotL2 = false;
    }

    /// <summary>
    /// Right hooks go to Sword_R_(countRight + 1); e.g. with one right hook per asset, the
    /// first gives Sword_R_1 and the second (countRight = 1) gives Sword_R_2.
    /// </summary>
    private void Equip(WeaponEquipAsset asset, WeaponEquipAsset asset2)
    {
        UpdateSlotInfo();
        var skeletonData = skeletonAnimation.skeletonDataAsset.GetSkeletonData(true);

        // countRight carries over into the asset2 loop, so right hooks are numbered across both
        // assets, and the second right hook overall marks Sword_R_2 as used.
        var countRight = 0;
        var countLeft = 0;
        for (int i = 0; i < asset.hooks.Count; i++)
        {
            string slotName;
            if (asset.hooks[i].Slot == SlotInfo.RIGHT)
            {
                if (!_usingSlotR2 && countRight == 1)
                    _usingSlotR2 = true;
                slotName = string.Format("{0}{1}", "Sword_R_", countRight + 1);
                countRight++;
            }
            else
            {
                // On the left side a bonus hook goes to Sword_L_2 and any other hook to Sword_L_1.
                if (asset.hooks[i].IsBonus)
                {
                    _usingSlotL2 = true;
                    slotName = string.Format("{0}", "Sword_L_2");
                } 
                else
                {
                    _usingSlotL2 = false;
                    _usingSlotL1 = true;
                    slotName = string.Format("{0}", "Sword_L_1");
                }
                countLeft++;
            }
            _slot1 = skeletonAnimation.skeleton.FindSlot(slotName);
            var slotIndex = skeletonData.FindSlotIndex(slotName);

            var attachment = GenerateAttachmentFromEquipAsset(asset, slotIndex, templateSkinName, asset.hooks[i].templateAttachment);
            if (attachment != null)
                equipsSkin.AddAttachment(slotIndex, asset.hooks[i].templateAttachment, attachment);
        }
        if (assetBonus != null)
        {
            int slotIndex = skeletonData.FindSlotIndex("Sword_R_Bonus");
            // Only the bonus asset's first hook is used, with its template attachment name.
            var attachment = GenerateAttachmentFromEquipAsset(assetBonus, slotIndex, templateSkinName, assetBonus.hooks[0].templateAttachment);
            if (attachment != null)
                equipsSkin.AddAttachment(slotIndex, assetBonus.hooks[0].templateAttachment, attachment);
        }
        for (int i = 0; i < asset2.hooks.Count; i++)
        {
            string slotName;
            if (asset2.hooks[i].Slot == SlotInfo.RIGHT)
            {
                if (!_usingSlotR2 && countRight == 1)
                    _usingSlotR2 = true;
                slotName = string.Format("{0}{1}", "Sword_R_", countRight + 1);
                countRight++;
            }
            else
            {
                if (asset2.hooks[i].IsBonus)
                {
                    _usingSlotL2 = true;
                    slotName = string.Format("{0}", "Sword_L_2");
                }
                else
                {
                    _usingSlotL1 = true;
                    slotName = string.Format("{0}", "Sword_L_1");
                }
                countLeft++;
            }

            _slot2 = skeletonAnimation.skeleton.FindSlot(slotName);
            var slotIndex = skeletonData.FindSlotIndex(slotName);

            var attachment = GenerateAttachmentFromEquipAsset(asset2, slotIndex, templateSkinName, asset2.hooks[i].templateAttachment);
            if (attachment != null)
            {
                equipsSkin.AddAttachment(slotIndex, asset2.hooks[i].templateAttachment, attachment);
            }
        }
        // OptimizeSkin then swaps this skin for a repacked copy of it.
        skeletonAnimation.Skeleton.SetSkin(equipsSkin);
        RefreshSkeletonAttachments();
        OptimizeSkin();
    }

    private void EquipWith(int slotIndex, string attachmentName, string attachmentName2, Attachment attachment, Attachment attachment2)
    {
       
        equipsSkin.AddAttachment(slotIndex, attachmentName, attachment);
        equipsSkin.AddAttachment(slotIndex, attachmentName2, attachment2);
        skeletonAnimation.Skeleton.SetSkin(equipsSkin);
        RefreshSkeletonAttachments();
    }

    private void OptimizeSkin()
    {
        collectedSkin = collectedSkin ?? new Skin("Collected skin");

        // Note: when using attachments with alpha propagated, PMA must be true. 
        // When using straight alpha images, PMA must be false, and blend mode must be normal.

        SkinUtilities.Clear(collectedSkin);        
        // The repacked skin is built from the default skin and the equipped swords together.
        SkinUtilities.Append(collectedSkin, skeletonAnimation.Skeleton.Data.DefaultSkin);

        SkinUtilities.Append(collectedSkin, equipsSkin);

        // Repacks the attachments into one texture, using the first atlas's first material as the
        // template for runtimeMaterial.
        var repackedSkin = collectedSkin.GetRepackedSkin("Repacked skin",
            skeletonDataAsset.atlasAssets[0].materials[0], out runtimeMaterial, out runtimeAtlas);
        // Emptied at once so collectedSkin holds nothing between calls.
        SkinUtilities.Clear(collectedSkin);

        skeletonAnimation.Skeleton.Skin = repackedSkin;
        RefreshSkeletonAttachments();
    }

    private void RefreshSkeletonAttachments()
    {
        // Resets slots to the setup pose of the current skin, then reapplies the running
        // animations so the pose shows at once. This also resets slot colors, which is why
        // SetUpWeapon calls ShowSlot1 after Equip.
        skeletonAnimation.Skeleton.SetSlotsToSetupPose();
        skeletonAnimation.AnimationState.Apply(skeletonAnimation.Skeleton);
    }

    private Attachment GenerateAttachmentFromEquipAsset(WeaponEquipAsset asset, int slotIndex, string templateSkinName, string templateAttachmentName)
    {
        // Clone sample attachment.
        Attachment attachment;
        cachedAttachments.TryGetValue(asset, out attachment);

        if (attachment == null)
        {
            var skeletonData = skeletonDataAsset.GetSkeletonData(true);
            var templateSkin = skeletonData.FindSkin(templateSkinName);
            var templateAttachment = templateSkin.GetAttachment(slotIndex, templateAttachmentName);
            // Prepare a replacement image.
            Sprite sprite = null;
            var skin = DataManager.instance.GetWeapon(asset.n_ID).CurrentSkinId;
            // Weapon 22 uses a composed sprite key: skin 3 gives S22_3, or S22_3b for the 22B
            // asset.
            if (asset.n_ID != 22)
                sprite = Global.Instance.SpriteCache.GetSwordSprite(asset.n_ID, skin);
            else
                sprite = Global.Instance.SpriteCache.GetSwordSprite(string.Format("S{0}_{1}{2}", asset.n_ID, skin, asset.Id.Equals("22B") ? "b" : string.Empty));
            // Returns before caching, so a later call for this asset tries the sprite again.
            if (sprite == null)
            {
                Sydelio.Common.Logs.LogError(string.Format("SwordSprite null: {0}", asset.Id));
                return null;
            }

            // Clones the template with the sword sprite and sourceMaterial, then caches the clone
            // for this asset.
            attachment = templateAttachment.GetRemappedClone(sprite, sourceMaterial, premultiplyAlpha: applyPMA);
            cachedAttachments.Add(asset, attachment);
        }

        var regionAttachment = attachment as RegionAttachment;
        if (regionAttachment != null)
        {
            
            // Runs on cached clones too; SetScale sets an absolute half scale, so repeated calls
            // don't shrink it further, and UpdateOffset recomputes the vertices.
            regionAttachment.SetScale(Vector2.one * 0.5f);
            regionAttachment.UpdateOffset();
        }
        return attachment;
    }
}
