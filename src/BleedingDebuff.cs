using UnityEngine;

/// <summary>
/// Bleeding: damage over time under the bleeding particle.
/// </summary>
public class BleedingDebuff : DotDebuff
{
    protected override GameObject ParticlePrefab
    {
        get { return Global.Instance.PrefabCache.BleedingDebuff; }
    }
}
