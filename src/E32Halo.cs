/*
 * Declares E32Halo as a subclass of Enemy32 that adds or overrides nothing.
 */
using UnityEngine;
using Spine.Unity;

public class E32Halo : Enemy32
{
}
