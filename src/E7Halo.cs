using Spine.Unity;
using UnityEngine;
/// <summary>
/// Fly monster gelly
/// </summary>
public class E7Halo : Enemy7{
}
