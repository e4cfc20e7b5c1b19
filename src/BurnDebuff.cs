using UnityEngine;

/// <summary>
/// Burning: damage over time under the burn particle.
/// </summary>
public class BurnDebuff : DotDebuff
{
    protected override GameObject ParticlePrefab
    {
        get { return Global.Instance.PrefabCache.BurnDebuff; }
    }
}
