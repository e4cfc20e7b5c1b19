/*
 * A runtime test for swapping a weapon attachment on a Spine skeleton. Start builds an empty skin
 * named Equips, copies the template skin into it and applies it. Q or W then equips one of two
 * serialized weapon assets. EquipWeapon finds the right-hand slot index and looks up an attachment
 * in cachedAttachments, keyed by the weapon asset. Equip adds it to Equips under the template
 * attachment name, re-sets the skin and refreshes the slots.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;
using UnityEngine.UI;
using Atlas = Spine.Atlas;
using Attachment = Spine.Attachment;
using BoundingBoxAttachment = Spine.BoundingBoxAttachment;
using MeshAttachment = Spine.MeshAttachment;
using RegionAttachment = Spine.RegionAttachment;

public class TestAttachment : MonoBehaviour, IHasSkeletonDataAsset
{
    public SkeletonDataAsset skeletonDataAsset;
    public Material sourceMaterial;
    SkeletonDataAsset IHasSkeletonDataAsset.SkeletonDataAsset { get { return skeletonDataAsset; } }

    [SpineSlot]
    [SerializeField]
    private string _rightHandSlot;

    [SpineSkin]
    [SerializeField]
    private string _s6TempSkin;

    [SpineAttachment]
    [SerializeField]
    private string _s6TempAttactment;

    [Space(10)]
    public SkeletonAnimation skeletonAnimation;

    [SpineSkin]
    public string templateSkinName;
    private Skin equipsSkin;
    private Skin collectedSkin;

    public Material runtimeMaterial;
    public Texture2D runtimeAtlas;
    public bool applyPMA = true;

    [SerializeField]
    private WeaponEquipAsset _clearData;

    [SerializeField]
    private WeaponEquipAsset _bumerangData;

    public Dictionary<WeaponEquipAsset, Attachment> cachedAttachments = new Dictionary<WeaponEquipAsset, Attachment>();

    void Start()
    {
        // Collect new Skin
        equipsSkin = new Skin("Equips");
        var _templateskin = skeletonAnimation.Skeleton.Data.FindSkin(templateSkinName);
        // If no template skin matches templateSkinName, Equips starts empty.
        if (_templateskin != null)
            SkinUtilities.Append(equipsSkin, _templateskin);


        // The skin is set before the refresh, so the setup pose takes its attachments from Equips.
        skeletonAnimation.Skeleton.Skin = equipsSkin;

        RefreshSkeletonAttachments();
    }

    void Update()
    {
        // The keys are checked with else-if, so when Q and W are both pressed in one frame, only Q
        // equips.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            EquipWeapon(_clearData);
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            EquipWeapon(_bumerangData);
        }
    }

    Attachment GenerateAttachmentFromEquipAsset(WeaponEquipAsset weaponAsset, int slotIndex,
        string templateSkinName, string templateAttachmentName)
    {
        Attachment mainAttachment;
        // When the asset has no entry, TryGetValue leaves mainAttachment null.
        cachedAttachments.TryGetValue(weaponAsset, out mainAttachment);

        if (mainAttachment == null)
        {
            var data = skeletonDataAsset.GetSkeletonData(true);
            var templateSkin = data.FindSkin(templateSkinName);
            var templateAttachment = templateSkin.GetAttachment(slotIndex, templateAttachmentName);

            cachedAttachments[weaponAsset] = mainAttachment;
        }

        return mainAttachment;
    }

    public void EquipWeapon(WeaponEquipAsset weaponAsset)
    {
        var data = skeletonDataAsset.GetSkeletonData(true);
        // The slot is looked up by the name in _rightHandSlot on every call, against the same
        // skeleton data used for the attachment lookup.
        var slotIndex = data.FindSlotIndex(_rightHandSlot);
        var mainAttachment = GenerateAttachmentFromEquipAsset(weaponAsset, slotIndex, _s6TempSkin,
            _s6TempAttactment);

        Equip(slotIndex, _s6TempAttactment, mainAttachment);
    }

    public void Equip(int slotIndex, string attachmentName, Attachment attachment)
    {
        // Skin entries are keyed by slot index and name, and every weapon uses _s6TempAttactment.
        // Each equip therefore replaces the previous weapon instead of adding another one.
        equipsSkin.AddAttachment(slotIndex, attachmentName, attachment);

        // Setting the skin again and then refreshing shows the new attachment straight away.
        skeletonAnimation.Skeleton.SetSkin(equipsSkin);
        RefreshSkeletonAttachments();
    }

    private void RefreshSkeletonAttachments()
    {
        // The order matters. Slots first go back to their setup-pose attachments from the skin,
        // then the current animation state is applied so any attachment keys it sets still win.
        skeletonAnimation.Skeleton.SetSlotsToSetupPose();
        skeletonAnimation.AnimationState.Apply(skeletonAnimation.Skeleton);
    }
}
