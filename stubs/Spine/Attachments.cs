// Stand-in for the Spine runtime's attachments and atlas (namespace Spine), written from the game's
// calls. Plain data holders: no texture is read and no mesh is built.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public abstract class Attachment
    {
        public string Name { get; private set; }

        protected Attachment(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            Name = name;
        }
    }

    public class RegionAttachment : Attachment
    {
        public float scaleX = 1, scaleY = 1;
        public string Path { get; set; }
        public object RendererObject { get; set; }

        public RegionAttachment(string name) : base(name)
        {
        }

        public void SetScale(Vector2 scale)
        {
            scaleX = scale.x;
            scaleY = scale.y;
        }

        /// <summary>
        /// Empty here, where Spine computes the region's vertex offsets.
        /// </summary>
        public void UpdateOffset()
        {
        }
    }

    public class BoundingBoxAttachment : Attachment
    {
        public BoundingBoxAttachment(string name) : base(name)
        {
        }
    }

    public class MeshAttachment : Attachment
    {
        public float r = 1, g = 1, b = 1, a = 1;
        public bool inheritDeform;
        public float regionOffsetX, regionOffsetY, regionWidth, regionHeight, regionOriginalWidth, regionOriginalHeight;
        public string Path { get; set; }
        public object RendererObject { get; set; }
        public float RegionU { get; set; }
        public float RegionV { get; set; }
        public float RegionU2 { get; set; }
        public float RegionV2 { get; set; }
        public bool RegionRotate { get; set; }
        public MeshAttachment ParentMesh { get; set; }

        public MeshAttachment(string name) : base(name)
        {
        }

        /// <summary>
        /// Empty here, where Spine computes the mesh UVs from the region values.
        /// </summary>
        public void UpdateUVs()
        {
        }
    }

    public class AtlasRegion
    {
        public string name;
        public float u, v, u2, v2;
        public float offsetX, offsetY;
        public int width, height, originalWidth, originalHeight;
        public bool rotate;
    }

    public class Atlas
    {
        readonly List<AtlasRegion> regions = new List<AtlasRegion>();

        // No atlas file is read: a region asked for by name is made blank.
        public AtlasRegion FindRegion(string name)
        {
            var region = regions.Find(r => r.name == name);
            // Spine returns null for a name the atlas lacks.
            if (region == null)
            {
                region = new AtlasRegion { name = name, u2 = 1, v2 = 1 };
                regions.Add(region);
            }
            return region;
        }
    }
}
