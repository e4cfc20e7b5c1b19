using Spine.Unity;
using UnityEngine;

/// <summary>
/// Gelly
/// </summary>
public class E9Halo : Enemy9
{

}
