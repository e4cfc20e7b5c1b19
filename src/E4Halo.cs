using Spine.Unity;
using UnityEngine;

/// <summary>
/// Gelly
/// </summary>
public class E4Halo : Enemy4
{

}
