using Spine.Unity;
using UnityEngine;

/// <summary>
/// Fly monster gelly
/// </summary>
public class E5Halo : Enemy5
{
}
