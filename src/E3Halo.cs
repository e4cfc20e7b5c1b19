/*
 * Declares E3Halo as a subclass of Enemy3 that adds or overrides nothing.
 */
using UnityEngine;
using Spine.Unity;

public class E3Halo : Enemy3
{
}
