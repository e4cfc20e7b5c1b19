/*
 * Builds a linked mesh attachment at runtime that borrows a parent mesh's geometry but shows a
 * different atlas region, then swaps that region after a delay. Start runs as a coroutine: it
 * looks up the parent mesh, creates the linked mesh through LinkedMeshUtilities, puts it in the
 * slot, waits two seconds and retargets it to a second region. The utility methods only read the
 * skeleton and atlas, and change nothing but the attachment they return or are given.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class LinkedMeshSample : MonoBehaviour {
	SkeletonAnimation skeletonAnimation;

	#region Inspector
	[SpineSlot]
	public string slotName;

	[Header("Parent/Master Mesh")]
	[SpineSkin]
	public string skinOfParent;
	[SpineAttachment(true, false, false, "slotName")]
	public string parentAttachment;
	public AtlasAsset atlasAsset;

	[SpineAtlasRegion]
	public string regionName;
	[SpineAtlasRegion]
	public string anotherRegionForFun;

	[Header("New Linked Mesh")]
	public string linkedMeshName = "New Linked Mesh";
	#endregion

	IEnumerator Start () {
		skeletonAnimation = GetComponent<SkeletonAnimation>();

		Spine.MeshAttachment parentMesh = LinkedMeshUtilities.FindAttachment(skeletonAnimation.skeleton, slotName, skinOfParent, parentAttachment) as Spine.MeshAttachment; // You can do this part any way you want.
		// The as cast yields null when the found attachment is not a mesh, so the coroutine logs
		// and stops before anything is changed.
		if (parentMesh == null) {
			Debug.LogError(parentAttachment + " in [" + skinOfParent + "] is not a MeshAttachment.");
			yield break;
		}

		// If the region name is not in the atlas the region is null, and NewLinkedMeshAttachment
		// then throws ArgumentNullException.
		Spine.AtlasRegion region = atlasAsset.GetAtlas().FindRegion(regionName);

		Spine.MeshAttachment newLinkedMesh = LinkedMeshUtilities.NewLinkedMeshAttachment(linkedMeshName, region, parentMesh, true);
		skeletonAnimation.skeleton.FindSlot(slotName).Attachment = newLinkedMesh;

		yield return new WaitForSeconds(2f);

		Spine.AtlasRegion region2 = atlasAsset.GetAtlas().FindRegion(anotherRegionForFun);
		LinkedMeshUtilities.SetRegion(newLinkedMesh, region2);
	}

	public static class LinkedMeshUtilities {
		public static Attachment FindAttachment (Skeleton skeleton, string slotName, string skinName, string attachmentName) {
			int slotIndex = skeleton.FindSlotIndex(slotName);
			// A null or empty skin name falls back to the skeleton's default skin.
			Skin skin = string.IsNullOrEmpty(skinName) ? skeleton.data.defaultSkin : skeleton.data.FindSkin(skinName);
			Attachment attachment = skin.GetAttachment(slotIndex, attachmentName);
			return attachment;
		}

		public static MeshAttachment NewLinkedMeshAttachment (string attachmentName, AtlasRegion region, MeshAttachment parentMesh, bool inheritDeform = true) {
			if (string.IsNullOrEmpty(attachmentName))
				throw new ArgumentException("attachmentName can't be null or empty.", "attachmentName");
			if (region == null)
				throw new ArgumentNullException("region");
			if (parentMesh == null)
				throw new ArgumentNullException("parentMesh");

			MeshAttachment mesh = new MeshAttachment(attachmentName);
			// UVs are not computed here but once at the end, after ParentMesh has been set.
			SetRegion(mesh, region, false);
			mesh.Path = attachmentName;

			// Full white with full alpha, so the region draws untinted.
			mesh.r = 1f;
			mesh.g = 1f;
			mesh.b = 1f;
			mesh.a = 1f;
			mesh.inheritDeform = inheritDeform;
			mesh.ParentMesh = parentMesh;
			mesh.UpdateUVs();
			return mesh;
		}

		public static void SetRegion(MeshAttachment attachment, AtlasRegion region, bool updateUVs = true) {
			attachment.RendererObject = region;
			attachment.RegionU = region.u;
			attachment.RegionV = region.v;
			attachment.RegionU2 = region.u2;
			attachment.RegionV2 = region.v2;
			attachment.RegionRotate = region.rotate;
			attachment.regionOffsetX = region.offsetX;
			attachment.regionOffsetY = region.offsetY;
			attachment.regionWidth = region.width;
			attachment.regionHeight = region.height;
			attachment.regionOriginalWidth = region.originalWidth;
			attachment.regionOriginalHeight = region.originalHeight;

			if (updateUVs) attachment.UpdateUVs();
		}
	}
}
