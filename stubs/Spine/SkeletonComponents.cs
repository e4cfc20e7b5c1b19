// Stand-in for spine-unity's components and assets (namespace Spine.Unity), written from the game's
// calls. Plain: nothing is drawn; a component makes its own Skeleton and AnimationState on first use
// (a copy made by Instantiate makes its own), and the AnimationState advances with
// UnityEngine.Engine.Ticked while the component is active and enabled.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    public class AtlasAsset : ScriptableObject
    {
        public Material[] materials = { new Material(Shader.Find("Spine/Skeleton")) };
        Atlas atlas;

        public Atlas GetAtlas()
        {
            return atlas ?? (atlas = new Atlas());
        }
    }

    // There are no files: a new asset has one blank atlas with one blank material.
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets = { CreateInstance<AtlasAsset>() };
        SkeletonData skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return skeletonData ?? (skeletonData = new SkeletonData());
        }
    }

    // The skeleton and state one component owns; a copy of the component keeps the original's
    // holder, so owner tells the copy to make its own.
    internal class SkeletonRuntime
    {
        public Component owner;
        public Skeleton skeleton;
        public AnimationState state;

        // With no data asset set, a blank one is made and kept, so the game's GetSkeletonData calls
        // reach the same data as the skeleton.
        public static SkeletonRuntime For(Component owner, ref SkeletonRuntime runtime, ref SkeletonDataAsset dataAsset, Func<float> timeScale)
        {
            if (runtime != null && ReferenceEquals(runtime.owner, owner)) return runtime;
            if (dataAsset == null) dataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            var data = dataAsset.GetSkeletonData(true);
            var made = new SkeletonRuntime { owner = owner, skeleton = new Skeleton(data), state = new AnimationState(data) };
            var behaviour = (Behaviour)owner;
            Action<float> tick = null;
            tick = delta =>
            {
                if (behaviour == null) { Engine.Ticked -= tick; return; }
                if (behaviour.isActiveAndEnabled) made.state.Update(delta * timeScale());
            };
            Engine.Ticked += tick;
            return runtime = made;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        internal SkeletonRuntime runtime;

        internal SkeletonRuntime Runtime
        {
            get
            {
                var before = runtime;
                var current = SkeletonRuntime.For(this, ref runtime, ref skeletonDataAsset, () => TimeScale);
                if (current != before) Initialized();
                return current;
            }
        }

        internal virtual float TimeScale { get { return 1; } }
        internal virtual void Initialized() { }

        public Skeleton skeleton { get { return Runtime.skeleton; } }
        public Skeleton Skeleton { get { return Runtime.skeleton; } }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public bool loop;
        public float timeScale = 1;
        [SerializeField] string _animationName;

        internal override float TimeScale { get { return timeScale; } }

        // A new skeleton (also a copy's) starts the animation last set by name, as Spine's does.
        internal override void Initialized()
        {
            if (!string.IsNullOrEmpty(_animationName)) runtime.state.SetAnimation(0, _animationName, loop);
        }

        public AnimationState state { get { return Runtime.state; } }
        public AnimationState AnimationState { get { return Runtime.state; } }

        // Track 0's animation; setting a new name plays it on track 0 with the loop flag.
        public string AnimationName
        {
            get
            {
                var entry = state.GetCurrent(0);
                return entry == null ? null : entry.animation.name;
            }
            set
            {
                if (AnimationName == value) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        internal SkeletonRuntime runtime;

        SkeletonRuntime Runtime { get { return SkeletonRuntime.For(this, ref runtime, ref skeletonDataAsset, () => 1f); } }

        public AnimationState AnimationState { get { return Runtime.state; } }
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
        public enum Mode { Follow, Override }
    }

    public class SkeletonUtility : MonoBehaviour
    {
        // There are no bones to follow here, so no hierarchy is made.
        public GameObject SpawnHierarchy(SkeletonUtilityBone.Mode mode)
        {
            return null;
        }
    }
}
