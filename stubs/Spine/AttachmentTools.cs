// Stand-in for spine-unity's AttachmentTools module (namespace Spine.Unity.Modules.AttachmentTools),
// written from the game's calls. Plain: skins are merged as data; a remapped clone holds the sprite
// it was given; repacking copies the skin and material and makes a blank texture, no pixels moved.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class SkinUtilities
    {
        public static void Append(this Skin destination, Skin source)
        {
            foreach (var pair in source.Attachments)
                destination.AddAttachment(pair.Key.Key, pair.Key.Value, pair.Value);
        }

        public static void Clear(this Skin skin)
        {
            skin.Attachments.Clear();
        }
    }

    public static class AttachmentCloneExtensions
    {
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial, bool premultiplyAlpha = true)
        {
            return new RegionAttachment(o.Name) { RendererObject = sprite, Path = o.Name };
        }
    }

    public static class AtlasUtilities
    {
        public static Skin GetRepackedSkin(this Skin o, string newName, Material materialPropertySource, out Material outputMaterial, out Texture2D outputTexture)
        {
            var skin = new Skin(newName);
            skin.Append(o);
            outputTexture = new Texture2D(1, 1) { name = newName };
            outputMaterial = new Material(materialPropertySource) { name = newName, mainTexture = outputTexture };
            return skin;
        }
    }
}
