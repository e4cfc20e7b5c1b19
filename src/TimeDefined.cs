using UnityEngine;

public static class TimeDefined
{
    /// <summary>
    /// Seconds one skip video takes off a craft: a quarter of the craft duration for the first
    /// skip, then less with each skip already used (1/8, 1/12, ...), never under one second.
    /// </summary>
    public static float GetReduceTime(int reduceTimes, int craftDuration)
    {
        return Mathf.Max(1f, Mathf.Ceil(craftDuration / (4f * (Mathf.Max(0, reduceTimes) + 1))));
    }
}
