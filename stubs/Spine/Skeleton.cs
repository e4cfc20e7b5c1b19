// Stand-in for the Spine runtime's skeleton model (namespace Spine), written from the game's calls.
// Plain data: there are no skeleton files, so skins, slots, bones and animations are made on demand
// by name; nothing is posed or drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name;
        public float duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name { get { return name; } }
        public float Duration { get { return duration; } set { duration = value; } }
    }

    public class SlotData
    {
        public string Name { get; private set; }
        public int Index { get; private set; }

        public SlotData(int index, string name)
        {
            Index = index;
            Name = name;
        }
    }

    public class SkeletonData
    {
        // Animations have no keys here; an unknown animation lasts this long.
        public const float DefaultDuration = 1f;

        public Skin defaultSkin;
        readonly List<Skin> skins = new List<Skin>();
        readonly List<Animation> animations = new List<Animation>();
        internal readonly List<SlotData> slots = new List<SlotData>();

        public SkeletonData()
        {
            defaultSkin = new Skin("default");
            skins.Add(defaultSkin);
        }

        public Skin DefaultSkin { get { return defaultSkin; } set { defaultSkin = value; } }
        public List<Animation> Animations { get { return animations; } }

        public Skin FindSkin(string skinName)
        {
            // A null name gives null here, where Spine throws; Spine also returns null for a skin
            // it lacks, which here is made and kept.
            if (string.IsNullOrEmpty(skinName)) return null;
            var skin = skins.Find(s => s.Name == skinName);
            if (skin == null)
            {
                skin = new Skin(skinName);
                skins.Add(skin);
            }
            return skin;
        }

        public Animation FindAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName)) return null;
            var animation = animations.Find(a => a.name == animationName);
            // Spine returns null for an animation it lacks, where here one is made lasting
            // DefaultDuration.
            if (animation == null)
            {
                animation = new Animation(animationName, DefaultDuration);
                animations.Add(animation);
            }
            return animation;
        }

        public int FindSlotIndex(string slotName)
        {
            if (string.IsNullOrEmpty(slotName)) return -1;
            var slot = slots.Find(s => s.Name == slotName);
            // Spine gives -1 for a slot it lacks, where here the name gets the next index.
            if (slot == null)
            {
                slot = new SlotData(slots.Count, slotName);
                slots.Add(slot);
            }
            return slot.Index;
        }

    }

    public class Skin
    {
        readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public string Name { get; private set; }

        public Skin(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            Name = name;
        }

        internal Dictionary<KeyValuePair<int, string>, Attachment> Attachments { get { return attachments; } }

        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            if (attachment == null) throw new ArgumentNullException("attachment");
            attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }

        // The template art is not loaded, so a template attachment asked for by name is made here.
        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            var key = new KeyValuePair<int, string>(slotIndex, name);
            if (!attachments.TryGetValue(key, out attachment))
            {
                attachment = new RegionAttachment(name);
                attachments[key] = attachment;
            }
            return attachment;
        }
    }

    public class Slot
    {
        public float r = 1, g = 1, b = 1, a = 1;

        public SlotData Data { get; private set; }
        public Skeleton Skeleton { get; private set; }
        public Attachment Attachment { get; set; }

        public Slot(SlotData data, Skeleton skeleton)
        {
            Data = data;
            Skeleton = skeleton;
        }

        public void SetColor(Color color)
        {
            r = color.r;
            g = color.g;
            b = color.b;
            a = color.a;
        }

        internal void SetToSetupPose()
        {
            r = g = b = a = 1;
            Attachment = null;
            var skin = Skeleton.Skin ?? Skeleton.Data.DefaultSkin;
            foreach (var pair in skin.Attachments)
                if (pair.Key.Key == Data.Index) { Attachment = pair.Value; break; }
        }
    }

    public class Skeleton
    {
        public SkeletonData data;
        public bool flipX;
        public float r = 1, g = 1, b = 1, a = 1;
        readonly List<Slot> slots = new List<Slot>();
        Skin skin;

        public Skeleton(SkeletonData data)
        {
            // A null data gives a blank SkeletonData here, where Spine throws.
            this.data = data ?? new SkeletonData();
        }

        public SkeletonData Data { get { return data; } }
        public bool FlipX { get { return flipX; } set { flipX = value; } }
        public float A { get { return a; } set { a = value; } }

        public Skin Skin
        {
            get { return skin; }
            set { SetSkin(value); }
        }

        public void SetSkin(string skinName)
        {
            SetSkin(data.FindSkin(skinName));
        }

        public void SetSkin(Skin newSkin)
        {
            // Only the reference is stored, where Spine also attaches the new skin's attachments
            // to the slots.
            skin = newSkin;
        }

        public void SetColor(Color color)
        {
            r = color.r;
            g = color.g;
            b = color.b;
            a = color.a;
        }

        public int FindSlotIndex(string slotName)
        {
            return data.FindSlotIndex(slotName);
        }

        public Slot FindSlot(string slotName)
        {
            int index = data.FindSlotIndex(slotName);
            if (index < 0) return null;
            while (slots.Count <= index)
                slots.Add(new Slot(data.slots[slots.Count], this));
            return slots[index];
        }


        public void SetSlotsToSetupPose()
        {
            // Only slots that FindSlot has made are reset, where Spine resets every slot and the
            // draw order.
            foreach (var slot in slots) slot.SetToSetupPose();
        }
    }
}
