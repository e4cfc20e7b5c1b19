// Stand-in for spine-unity's inspector attributes (namespace Spine.Unity): plain markers with no
// inspector behind them.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public abstract class SpineAttributeBase : PropertyAttribute
    {
        public string startsWith = "";
    }

    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "")
        {
            this.startsWith = startsWith;
        }
    }

    public class SpineSkin : SpineAttributeBase { }
    public class SpineSlot : SpineAttributeBase { }
    public class SpineEvent : SpineAttributeBase { }
    public class SpineAtlasRegion : PropertyAttribute { }

    public class SpineAttachment : SpineAttributeBase
    {
        public string slotField;

        public SpineAttachment(bool currentSkinOnly = true, bool returnAttachmentPath = false, bool placeholdersOnly = false, string slotField = "")
        {
            // The other three flags are dropped here, where spine-unity keeps them on the
            // attribute.
            this.slotField = slotField;
        }
    }
}
