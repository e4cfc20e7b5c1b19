using Spine.Unity;

public static class SkeletonAnimationExtensions
{
    /// <summary>
    /// Plays an animation on track 0 at the given speed. The same animation already playing is
    /// left running unless restart is set (attacks restart, idles and runs don't).
    /// </summary>
    public static void SetAnimation(this SkeletonAnimation animation, string name, float timeScale = 1, bool loop = true, bool restart = false)
    {
        if (animation == null || string.IsNullOrEmpty(name)) return;
        if (!restart && animation.AnimationName == name) return;
        animation.loop = loop;
        animation.timeScale = timeScale;
        animation.AnimationState.SetAnimation(0, name, loop);
    }

    /// <summary>
    /// Seconds the animation on track 0 takes at the current speed; 0 when none plays.
    /// </summary>
    public static float getCurrentAnimDuration(this SkeletonAnimation animation)
    {
        var entry = animation != null ? animation.AnimationState.GetCurrent(0) : null;
        if (entry == null || entry.Animation == null) return 0f;
        float speed = animation.timeScale * entry.TimeScale;
        return speed > 0 ? entry.Animation.Duration / speed : entry.Animation.Duration;
    }
}
