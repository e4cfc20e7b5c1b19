/*
 * Declares E16Halo as a subclass of Enemy16 that adds or overrides nothing.
 */
using UnityEngine;
using Spine.Unity;

public class E16Halo : Enemy16
{
}
