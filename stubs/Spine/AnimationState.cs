// Stand-in for the Spine runtime's animation state (namespace Spine), written from the game's calls.
// Plain: tracks hold track entries whose time advances with Update; when an entry's time is up its
// Complete fires (each loop for looping entries); a non-looping entry then fires End and holds its
// place on the track. Keyed Spine events never fire: there is no animation data to key them.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class EventData
    {
        public string name;


        public string Name { get { return name; } }
    }

    public class Event
    {
        public EventData data;


        public EventData Data { get { return data; } }
    }

    public class TrackEntry
    {
        public Animation animation;
        public bool loop;
        public float timeScale = 1;
        internal bool ended;

        public event AnimationState.TrackEntryDelegate End, Complete;

        public Animation Animation { get { return animation; } }
        public float TimeScale { get { return timeScale; } set { timeScale = value; } }
        public float TrackTime { get; set; }

        internal void OnEnd() { if (End != null) End(this); }
        internal void OnComplete() { if (Complete != null) Complete(this); }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate End, Complete;
        public event TrackEntryEventDelegate Event;

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public float TimeScale { get; set; }
        public List<TrackEntry> Tracks { get { return tracks; } }

        public AnimationState(SkeletonData data)
        {
            this.data = data;
            TimeScale = 1;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // A null or empty name plays a blank one-second animation here, where Spine throws for
            // an animation it cannot find.
            var animation = data.FindAnimation(animationName) ?? new Animation("", SkeletonData.DefaultDuration);
            var entry = new TrackEntry { animation = animation, loop = loop };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var previous = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (previous != null) FireEnd(previous);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            if (trackIndex < 0 || trackIndex >= tracks.Count) return null;
            return tracks[trackIndex];
        }

        public void ClearTrack(int trackIndex)
        {
            var current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            FireEnd(current);
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                if (entry == null || entry.ended) continue;
                float duration = entry.animation.duration;
                float before = entry.TrackTime;
                entry.TrackTime += delta * entry.timeScale;
                bool complete = duration <= 0 || Math.Floor(entry.TrackTime / duration) > Math.Floor(before / duration);
                if (!complete) continue;
                entry.OnComplete();
                if (Complete != null) Complete(entry);
                // Spine fires only Complete when a non-looping entry finishes, and fires its End
                // later, when the entry is replaced or cleared.
                if (!entry.loop && tracks.Count > i && tracks[i] == entry) FireEnd(entry);
            }
        }

        // Poses are not computed here.
        public bool Apply(Skeleton skeleton)
        {
            // Returns true even when no track holds an entry, where Spine returns false when no
            // track was applied.
            return true;
        }

        void FireEnd(TrackEntry entry)
        {
            if (entry.ended) return;
            entry.ended = true;
            entry.OnEnd();
            if (End != null) End(entry);
        }
    }
}
