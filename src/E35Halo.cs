/*
 * Declares E35Halo as a subclass of Enemy35 that adds or overrides nothing.
 */
using UnityEngine;
using Spine.Unity;

public class E35Halo : Enemy35
{
}
