/*
 * Declares E39Halo as a subclass of Enemy39 that adds or overrides nothing.
 */
using UnityEngine;
using DG.Tweening;
public class E39Halo : Enemy39
{
}
