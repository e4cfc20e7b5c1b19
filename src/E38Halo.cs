/*
 * Declares E38Halo as a subclass of Enemy38 that adds or overrides nothing.
 */
using UnityEngine;

public class E38Halo : Enemy38
{
}
