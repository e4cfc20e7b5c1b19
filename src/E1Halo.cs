/*
 * Declares E1Halo as a subclass of Enemy1 that adds or overrides nothing.
 */
using UnityEngine;
using Spine.Unity;

public class E1Halo : Enemy1
{
}
